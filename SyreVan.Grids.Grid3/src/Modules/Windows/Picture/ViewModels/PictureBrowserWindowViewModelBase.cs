/*
 * Gives picture browser windows their title and turns the dialog result into an image. When the
 * chosen result is a picture search result, it asks that result for the image with byte and pixel
 * limits; otherwise it returns a completed task holding null.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.Picture.ViewModels
{
    using System.Threading.Tasks;
    using Windows.Framework.ViewModels;

    /// <summary>Base for picture browser windows. (Abstract)</summary>
    public abstract class PictureBrowserWindowViewModelBase : BrowserWindowViewModelBase
    {
        public const int DefaultMaxImageSize = 500;
        public const int DefaultMaxFileSize = 180000; // 180 KB
        
        public override string WindowTitle => SyreVan.Translation.StringTranslator.T("Picture Browser", "Picture Browser Window");

        public Task<Symbols.ISymbol> GetChosenImageAsync(
            int maxSizeInBytes = DefaultMaxFileSize,
            int resizeInPixels = DefaultMaxImageSize)
        {
            if (DialogResult is PictureSearchResultViewModel p)
            {
                return p.GetImageAsync(maxSizeInBytes, resizeInPixels);
            }

            // If nothing was chosen, or the result is of another kind, callers get null rather
            // than an exception.
            return Task.FromResult<Symbols.ISymbol>(null);
        }
    }
}
