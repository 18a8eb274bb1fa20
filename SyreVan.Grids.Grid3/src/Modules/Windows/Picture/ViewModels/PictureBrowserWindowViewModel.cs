/*
 * Builds the picture browser from three tabs in a fixed order: symbols, web search and camera.
 * Each tab is registered with AddDisposable so it is disposed with the window. The selected tab is
 * then restored through the tab history.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.Picture.ViewModels
{
    using GridEditor.EditActions;
    using SyreVan.Grids.Grid3.Framework.Locales;
    using SyreVan.Grids.Grid3.Framework.Translation;
    using SyreVan.Grids.Storage.Grid3.GridSetSettings;
    using SyreVan.Services;
    using Windows.Framework.ViewModels;

    /// <summary>
    /// The picture browser: the symbol libraries (and the user's pictures), a web search and the camera. It closes
    /// with the picture chosen (<see cref="PictureBrowserWindowViewModelBase.GetChosenImageAsync"/>).
    /// </summary>
    public class PictureBrowserWindowViewModel : PictureBrowserWindowViewModelBase
    {
        /// <summary>
        /// The text seeds both the symbol search and the web search. The remaining flags and sizes
        /// each go to the single tab that uses them.
        /// </summary>
        public PictureBrowserWindowViewModel(GridEditingContext editingContext, PictureSearchSettings settings, Locale locale, string text, bool includeMyPictures, bool searchGridPictures, bool defaultToFrontFacing, bool allowUnlicenced, int maxImageSize)
        {
            // The locale falls back in order: the given locale, then the editing context's locale,
            // then the UI locale. With both null, the UI locale is used. The cast to ILocale gives
            // the ?? chain a common type.
            var searchLocale = (ILocale)locale ?? editingContext?.Locale ?? ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(false);
            Tabs.Items.Add(AddDisposable(new SymbolTabViewModel(this, editingContext, settings, searchLocale, text, includeMyPictures, searchGridPictures, allowUnlicenced)));
            Tabs.Items.Add(AddDisposable(new WebSearchViewModel(this, text)));
            Tabs.Items.Add(AddDisposable(new WebCamViewModel(this, defaultToFrontFacing, maxImageSize)));
            // Runs after all three tabs are in Tabs.Items, so the tab it selects is among them.
            BrowserTabHistory.SetSelectedTab(this);
        }
    }
}
