/*
 * Caption-and-image content whose caption is set at run time instead of from the stored model.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    internal class WebBrowserPageTitleCaptionAndImageViewModel : CellProgrammaticCaptionAndImageContentViewModel
    {
        private string _caption;

        public override string Caption => _caption;

        public WebBrowserPageTitleCaptionAndImageViewModel(
          CaptionAndImageCellContent model)
          : base(model)
        {
        }

        /// <summary>
        /// Stores the new text and raises a change notification for Caption so bound views refresh.
        /// </summary>
        internal void SetCaption(string caption)
        {
            _caption = caption;
            NotifyOfPropertyChange("Caption");
        }
    }
}
