/*
 * Supplies the caption and picture of a live cell whose picture switches with plug-in state. The
 * caption and audio description come from the stored cell content, and the picture is whatever a
 * subclass's Symbol returns. Image and ThumbnailObject both forward to Symbol, and DependsOn ties
 * Image's change notice to Symbol's, so a subclass only has to raise Symbol.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells
{
    /// <summary>
    /// The caption and picture of a live cell that shows a switch: the cell's own caption, and a picture that the
    /// plug-in's state chooses (for example on or off).
    /// </summary>
    public abstract class SwitchSymbolContentViewModelBase : ViewModelBase, ICellCaptionAndImageContentViewModel, ISwitchSymbolLiveCellViewModel
    {
        protected SwitchSymbolContentViewModelBase(CaptionAndImageCellContent model)
        {
            // A null model is replaced by an empty one, so Caption and AudioDescription never
            // dereference null.
            Model = model ?? new CaptionAndImageCellContent();
        }

        public CaptionAndImageCellContent Model { get; }

        public abstract ISymbol Symbol { get; }

        public string Caption => Model.Caption ?? string.Empty;

        public string ReadCaption => Caption;

        public bool CaptionRequiresRefresh => false;

        public int CaptionRefreshInterval => 0;

        [DependsOn(nameof(Symbol))]
        public object Image => Symbol;

        public object ThumbnailObject => Symbol;

        public bool IsEmpty => false;

        public bool IsEditable => false;

        public bool IsHideable => true;

        public string AudioDescription
        {
            get => Model.AudioDescription;
            set
            {
                // Only a real change is written to the model and announced.
                if (Model.AudioDescription != value)
                {
                    Model.AudioDescription = value;
                    NotifyOfPropertyChange(nameof(AudioDescription));
                }
            }
        }
    }
}
