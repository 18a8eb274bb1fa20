/*
 * An abstract base for read-only cells whose caption is computed by a subclass through the
 * abstract Caption property. Subclasses may override the refresh flag and interval; by default no
 * refresh is requested and the interval is zero. The thumbnail is the caption text itself, there
 * is no image, and the cell never reports itself empty.
 */
using SyreVan.ComponentModel;

using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage
{
    public abstract class CellProgrammaticCaptionAndImageContentViewModel : ViewModelBase, ICellCaptionAndImageContentViewModel
    {
        protected CellProgrammaticCaptionAndImageContentViewModel(CaptionAndImageCellContent model)
        {
            Model = model;
        }
        public CaptionAndImageCellContent Model
        {
            get;
            private set;
        }

        public bool IsEditable
        {
            get { return false; }
        }

        public bool IsHideable
        {
            get { return true; }
        }

        public string ReadCaption
        {
            get { return Caption; }
        }

        public abstract string Caption { get; }

        /// <summary>
        /// This is virtual so a subclass can ask for its caption to be refreshed; here it stays
        /// off.
        /// </summary>
        public virtual bool CaptionRequiresRefresh
        {
            get { return false; }
        }

        public virtual int CaptionRefreshInterval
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
                // Unchanged values return early so no notification fires.
                if (this.Model.AudioDescription == value)
                {
                    return;
                }
                this.Model.AudioDescription = value;
                NotifyOfPropertyChange("AudioDescription");
            }
        }

        public object Image { get { return null; } }

        /// <summary>
        /// The thumbnail is the caption string, not an image object.
        /// </summary>
        public object ThumbnailObject { get { return this.Caption; } }

        public bool IsEmpty
        {
            get { return false; }
        }
    }
}
