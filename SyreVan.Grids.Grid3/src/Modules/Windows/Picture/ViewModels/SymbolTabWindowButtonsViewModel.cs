/*
 * Supplies the symbols tab's extra controls: a skin-tone gallery and a settings command. The
 * gallery's commands write the owner tab's SkinTone. The settings command opens a single-tab
 * picture-libraries window. If that window returns a dialog result, it marks the editing context
 * unsaved, saves the user and makes the owner rebuild its sources and search again. Two virtual
 * methods let the libraries view model and the window display be replaced.
 */
using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Services;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.Windows.Picture.Services;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.Windows.Picture.ViewModels;

public class SymbolTabWindowButtonsViewModel : AdditionalButtonsViewModelBase<SymbolTabViewModel> {
	private readonly GridEditingContext _editingContext;
	public GridEditingContext EditingContext => this._editingContext;

	private GalleryViewModel<Color> _skinToneColors;
	public GalleryViewModel<Color> SkinToneColors {
		get {
			string customXamlToolTip = null;
			if (base.Owner.SettingSkinTone != SkinTone.None) {
				customXamlToolTip = StringTranslator.T("User skin tone setting", "General");
			}
			// Built once, on first access. Each colour's command sets the owner's tone, and the
			// selection callback reports the current tone.
			return this._skinToneColors ?? (this._skinToneColors = base.AddDisposable(GalleryFactory.CreateSkinToneGallery(value => new RelayCommand(() => {
				Owner.SkinTone = value;
			}), () => new[] { Owner.SkinTone })));
		}
	}

	private RelayCommand _settingsCommand;
	public RelayCommand SettingsCommand =>
		this._settingsCommand ?? (this._settingsCommand = new RelayCommand(async (object _) => {
			PictureLibrariesViewModel tabViewModel = null;
			// With a target, a new context for the same target is created and disposed with this
			// view model. Otherwise the existing context itself is registered for disposal.
			GridEditingContext disposableEditingContext = _editingContext.Target is not null
				? base.AddDisposable(new GridEditingContext() { Target = _editingContext.Target })
				: base.AddDisposable(_editingContext);
			// The factory stores the created tab in tabViewModel; the window view model is
			// disposed when the lambda ends, after the awaited display.
			using var windowViewModel = new SingleTabBrowserWindowViewModel(
				w => tabViewModel = CreatePictureLibrariesViewModel(w, disposableEditingContext),
				"\\Resources\\WindowIcons\\settings.png");
			IWindowManager windowManager = ServiceContainer.GlobalInstance.GetService<IWindowManager>();
			await ShowPictureLibraryBrowser(windowViewModel, windowManager);
			// A non-null dialog result is taken as confirmation; the sources rebuild also re-runs
			// the search.
			if (windowViewModel.DialogResult != null) {
				_editingContext.HasUnsavedChanges = true;
				GridApp.User?.Save(true, true);
				Owner.UpdateSearchSources();
			}
		}) {IsEnabled = _editingContext != null});

	/// <summary>
	/// Need the ability to define what happens to the editing context in the <see cref="PictureLibrariesViewModel"/>.
	/// </summary>
	[ExposedForTesting(Description = "Need the ability to define what happens to the editing context in the PictureLibrariesViewModel.")]
	protected virtual PictureLibrariesViewModel CreatePictureLibrariesViewModel(BrowserWindowViewModelBase w, GridEditingContext disposableEditingContext) =>
		new PictureLibrariesViewModel(w, disposableEditingContext);

	/// <summary>
	/// Ability to override showing the browser window else this will just hang when testing.
	/// </summary>
	[ExposedForTesting(Description = "Ability to override showing the browser window else this will just hang when testing.")]
	protected virtual async System.Threading.Tasks.Task ShowPictureLibraryBrowser(SingleTabBrowserWindowViewModel windowViewModel, IWindowManager windowManager) {
		// The owner tab's window is passed along with the window view model, and the call
		// completes only when the awaited display finishes.
		await windowManager.ShowSingleTabBrowserWindowAsync(windowViewModel, base.Owner.Window);
	}

	public int ColorPickerWidth => 230;

	public SymbolTabWindowButtonsViewModel(SymbolTabViewModel owner, GridEditingContext editingContext) : base(owner) {
		// The context may be null, which disables SettingsCommand.
		this._editingContext = editingContext;
	}
}
