/*
 * An abstract base for editable, hideable caption content that reads and writes directly through
 * to a CaptionAndImageCellContent model. The Caption and AudioDescription setters skip unchanged
 * values and raise a notification only when the model actually changes. Image, ThumbnailObject and
 * IsEmpty are virtual so subclasses can add an image; by default Image returns this view model and
 * the thumbnail follows Image.
 */
using SyreVan.Annotations;
using SyreVan.ComponentModel;

using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage
{
    public abstract class CellEditableCaptionContentViewModel : ViewModelBase, ICellCaptionAndImageContentViewModel
    {
        protected readonly CaptionAndImageCellContent _model;

        public CaptionAndImageCellContent Model { get { return _model; } }

        public bool IsEditable
        {
            get { return true; }
        }

        public bool IsHideable
        {
            get { return true; }
        }

        public virtual string ReadCaption { get { return Caption; } }

        // -- template

        /// <summary>
        /// Gets/sets the caption.
        /// </summary>
        public string Caption
        {
            get
            {
                return _model.Caption;
            }
            set
            {
                // An equal value returns early, so setting the same caption raises no
                // notification.
                if (_model.Caption == value)
                {
                    return;
                }
                _model.Caption = value;
                NotifyOfPropertyChange("Caption");
            }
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
                if (this.Model.AudioDescription == value)
                {
                    return;
                }
                this.Model.AudioDescription = value;
                NotifyOfPropertyChange("AudioDescription");
            }
        }
        
        /// <summary>
        /// This returns the view model itself rather than an image object.
        /// </summary>
        public virtual object Image { get { return this; } }

        public virtual object ThumbnailObject { get { return Image; } }
        
        [DependsOn("Caption")]
        public virtual bool IsEmpty
        {
            // Emptiness depends only on the caption here, and subclasses combine it with their own
            // image check.
            get { return string.IsNullOrEmpty(Caption); }
        }
        // -- end template

        public CellEditableCaptionContentViewModel(CaptionAndImageCellContent model)
        {
            // The model is kept by reference, so edits write into it directly.
            _model = model;
        }
    }
}
