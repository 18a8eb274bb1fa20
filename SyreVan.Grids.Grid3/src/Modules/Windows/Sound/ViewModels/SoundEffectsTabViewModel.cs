/*
 * Effects tab that browses the sound library by category, starting from the root folder. Every
 * change of the current category re-runs the search, which on a background task adds the
 * subcategories and then the category's sounds for the UI locale. Items are sorted by group name,
 * then caption.
 */
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Sound.ViewModels
{
    public class SoundEffectsTabViewModel : SoundTabViewModelBase
    {
		public override string Name => StringTranslator.T("Effects", "Sound Browser Window");

		public SoundEffectsTabViewModel(BrowserWindowViewModelBase window, SoundBrowserWindowButtonsViewModel additionalButtons)
			: base(window, additionalButtons)
		{
			CategoryNavigator = AddDisposable(new CategoryNavigationViewModel(SoundFolderResultViewModel.Root));

			// Runs before the handler below is attached, so any category it sets triggers no
			// search; the Search call at the end does the first listing.
			CategoryNavigationHistory.LoadCategoryHistory(this);

			var itemsView = CreateGroupedItems();
			itemsView.AddSortDescription(x => x.GroupName);
			itemsView.AddSortDescription(x => x.Caption);

			AddDisposableEventHandler(e => CategoryNavigator.CurrentCategoryChanged += e, e => CategoryNavigator.CurrentCategoryChanged -= e, OnCurrentCategoryChanged);

			Search(true);
		}

		private void OnCurrentCategoryChanged(object sender, System.EventArgs e)
		{
			Search(true);
		}

		protected override void Search(CancellationToken cancellationToken)
		{
			var category = CategoryNavigator.CurrentCategory;
			// With no current category nothing is listed.
			if (category == null) return;

			Task.Run(() =>
			{
				CategoryNavigator.AddSubCategoriesAsync(this, cancellationToken);

				// A category with no FullName shows only its subcategories.
				if (category.FullName != null)
				{
					var library = ServiceContainer.GlobalInstance.GetService<ISoundLibraryService>();
                    var translationService = ServiceContainer.GlobalInstance.GetService<ITranslationService>();

					foreach (var result in library.GetSounds(category.FullName, translationService.GetUiLocale()))
					{
						// Stops adding results once the user has moved to another category, so
						// stale sounds don't mix into the new list.
						if (CategoryNavigator.CurrentCategory != category) return;

						AddNewSoundViewModel(result, StringTranslator.T("Search results", "Sound Browser Window"));
					}
				}
			});
		}
	}
}
