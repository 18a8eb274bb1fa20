/*
 * Builds the list of picture actions for an item, each a PictureMenuItemViewModel whose callback
 * reads or writes the picture through getter and setter delegates supplied by the caller. The list
 * is always Change first, then Edit on desktop only, then either the caller's replacement item or
 * a Remove entry, so it holds two or three items. SelectedPictureItem acts as a momentary
 * selection that clears itself.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Threading;
using SyreVan.Translation;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs;

public class PictureMenuViewModel : ViewModelBase
{
	readonly Func<string> _getText;
	readonly Func<ISymbol> _getImage;
	readonly Action<ISymbol> _setImage;
	object _selectedPictureItem;

	public object SelectedPictureItem {
		get => _selectedPictureItem;
		// A non-null value queues a reset to null on the UI thread; that reset re-enters this
		// setter with null, which notifies but queues nothing more, so it does not loop.
		set {
			_selectedPictureItem = value;
			NotifyOfPropertyChange();
			if (value != null)
				ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(() => {
					SelectedPictureItem = null;
				});
		}
	}

	public List<PictureMenuItemViewModel> MenuItems { get; }

	public PictureMenuViewModel(ClosableViewModelBase parent, Func<string> getText, Func<ISymbol> getImage,
								Action<ISymbol> setImage, bool defaultToFrontFacing, string itemName = null,
								bool includeSymbols = false, GridEditingContext editingContext = null,
								PictureMenuItemViewModel replaceRemove = null)
	{
		_getText = getText;
		_getImage = getImage;
		_setImage = setImage;

		MenuItems = [];

		itemName ??= StringTranslator.T("Picture", "Grid Editor");
		//If we are the grid editor, use the search settings in the grid, otherwise use the UI computer's
		PictureSearchSettings settings = null;
		Locale locale = null;
		// With an editing context only the locale is taken and settings stay null; with neither a
		// context nor includeSymbols, both stay null.
		if (editingContext != null)
			locale = editingContext.Grid.GridSet.Locale as Locale;
		else if (includeSymbols) {
			locale = ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale();
			settings = PictureSearchSettings.CombineWithDefault(locale.PictureSearch.AvailableSources);
		}

		var windowManager = ServiceContainer.GlobalInstance.GetService<IWindowManager>();
		var resourceLoader = ServiceContainer.GlobalInstance.GetService<IGridEditorResourceLoader>();
		// The text passed to the browser is read from _getText when the item is clicked, not when
		// the menu is built; a null result leaves the picture unchanged.
		MenuItems.Add(AddDisposable(new PictureMenuItemViewModel(async () => {
			var picture = await windowManager.ShowPictureBrowser(editingContext, settings, locale, _getText(), raiseExceptionOnError: true, defaultToFrontFacing: defaultToFrontFacing, parent: parent, addPeoplePath: true);
			if (picture is not null)
				_setImage(picture);
		}, resourceLoader.LoadPictureBrowserIcon(), string.Format(StringTranslator.T("Change {0}", "Grid Editor"), itemName)))
		);

		if (PlatformUtility.PlatformType is PlatformType.Desktop)
			MenuItems.Add(AddDisposable(new PictureMenuItemViewModel(() => {
				// The editor starts from the image returned by _getImage at click time, and a null
				// result leaves the picture unchanged.
				var symbol = windowManager.ShowPictureEditor(editingContext, settings, _getImage(), Common.Colors.Black, locale, true, parent);
				if (symbol != null)
					_setImage(symbol);
			}, resourceLoader.LoadPictureEditorIcon(), string.Format(StringTranslator.T("Edit {0}", "Grid Editor"), itemName))));

		if (replaceRemove != null) {
			// The caller's item goes in as given, without AddDisposable, unlike every item built
			// here.
			MenuItems.Add(replaceRemove);
		} else {
			MenuItems.Add(AddDisposable(new PictureMenuItemViewModel(() => _setImage(null), resourceLoader.LoadRemovePictureIcon(), string.Format(StringTranslator.T("Remove {0}", "Grid Editor"), itemName))));
		}
	}
}
