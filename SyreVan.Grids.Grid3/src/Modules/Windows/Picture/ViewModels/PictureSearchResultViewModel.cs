/*
 * Wraps a picture search result for display, taking the caption and image from the model and
 * tagging it with a group name. It also keeps a download flag that raises a change notification.
 * By default it returns the model's image at once and ignores both size limits; derived types may
 * override this.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.Picture.ViewModels
{
    using System.Threading.Tasks;
    using Drawing;

    using Framework.ViewModels;

    using Symbols;

    using SyreVan.Text.TextProcessing.Symboliser;

    public class PictureSearchResultViewModel : SearchResultViewModel<PictureSearchResult>
    {
        public PictureSearchResultViewModel(PictureSearchResult model, string groupName)
            : base(model.Caption, model.Image, model, groupName)
        {
        }

        private bool _isDownloadingFullImage;

        public PlatformFlowDirection SymbolDirection { get; set; }

        public bool IsDownloadingFullImage
        {
            get => _isDownloadingFullImage;
            set
            {
                _isDownloadingFullImage = value;
                NotifyOfPropertyChange(nameof(IsDownloadingFullImage));
            }
        }

        public virtual Task<ISymbol> GetImageAsync(int maxSizeInBytes, int resizePixels)
        {
            return Task.FromResult(Model.Image);
        }
    }
}
