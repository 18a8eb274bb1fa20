/*
 * An editable caption view model that adds an image stored in the model's Image field, where Image
 * returns the symbol itself and no thumbnail is offered.
 */
using SyreVan.ComponentModel;

using SyreVan.Symbols;

using SyreVan.Grids.Storage.Grid3;

using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage
{
    public class CellEditableCaptionAndImageContentViewModel : CellEditableCaptionContentViewModel, ICellEditableImageContentViewModel
    {
        public override object Image { get { return this.ImageSymbol; } }

        public override object ThumbnailObject { get { return null; } }
        
        // -- template

        /// <summary>
        /// Gets/sets the image.
        /// </summary>
        public ISymbol ImageSymbol
        {
            get
            {
                return _model.Image.GetSymbol();
            }
            set
            {
                // Update model
                _model.Image.SetFromSymbol(value);
                // notify
                NotifyOfPropertyChange("ImageSymbol");
                // Image and IsEmpty both derive from the symbol, so they are raised together with
                // ImageSymbol.
                NotifyOfPropertyChange("Image");
                NotifyOfPropertyChange("IsEmpty");
            }
        }

        public override bool IsEmpty
        {
            // The cell is empty only when the caption is empty and there is no image symbol.
            get { return base.IsEmpty && Image == null; }
        }
        // -- end template

        public CellEditableCaptionAndImageContentViewModel(CaptionAndImageCellContent model) : base(model) { }
    }
}
