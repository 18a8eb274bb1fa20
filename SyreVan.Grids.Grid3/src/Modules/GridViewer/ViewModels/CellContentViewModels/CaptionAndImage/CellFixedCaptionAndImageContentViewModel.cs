/*
 * A non-editable content view model that shows nothing: the caption is always empty and the image
 * and thumbnail are null, yet IsEmpty reports false, so the cell is not treated as empty. Only
 * AudioDescription reads and writes through to the wrapped CaptionAndImageCellContent, with a
 * notification only when the value changes.
 */
using SyreVan.Annotations;
using SyreVan.ComponentModel;

using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage
{
    public class CellFixedCaptionAndImageContentViewModel : ViewModelBase, ICellCaptionAndImageContentViewModel
    {
        protected readonly CaptionAndImageCellContent _model;
        public CellFixedCaptionAndImageContentViewModel(CaptionAndImageCellContent model)
        {
            _model = model;
        }

        public CaptionAndImageCellContent Model
        {
            get { return _model; }
        }

        public bool IsEditable
        {
            get { return false; }
        }

        public bool IsHideable
        {
            // The cell is hideable even though it is not editable.
            get { return true; }
        }

        public string ReadCaption { get { return Caption; } }
        
        // -- template

        public string Caption
        {
            get { return string.Empty; }
        }

        public bool CaptionRequiresRefresh
        {
            get { return false; }
        }

        public int CaptionRefreshInterval
        {
            get { return 0; }
        }

        public string AudioDescription
        {
            get
            {
                return this.Model.AudioDescription;
            }
            set
            {
                // Unchanged values return early so no redundant notification fires.
                if (this.Model.AudioDescription == value)
                {
                    return;
                }
                this.Model.AudioDescription = value;
                NotifyOfPropertyChange("AudioDescription");
            }
        }
        
        public object Image { get { return null; } }

        public object ThumbnailObject { get { return null; } }

        public bool IsEmpty
        {
            // The cell reports non-empty even though its caption and image are blank.
            get { return false; }
        }
        // -- end template
    }
}
