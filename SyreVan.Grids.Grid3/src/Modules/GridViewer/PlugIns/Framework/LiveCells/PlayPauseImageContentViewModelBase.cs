using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells
{
    /// <summary>The picture of a play/pause live cell: pause while the plug-in plays, play otherwise.</summary>
    public abstract class PlayPauseImageContentViewModelBase : SwitchSymbolContentViewModelBase
    {
        protected PlayPauseImageContentViewModelBase(CaptionAndImageCellContent model) : base(model)
        {
        }

        protected abstract bool IsPlaying { get; }

        public override ISymbol Symbol => new LibrarySymbol(IsPlaying ? "[GRID3X]pause.wmf" : "[GRID3X]play.wmf");
    }
}
