/*
 * Wraps one sea space as cell content whose image follows the space's state. The constructor
 * subscribes to SeaCellStateChanged and then sets the image once, so the image is correct before
 * the first change arrives. Miss and MissNotFound share the miss symbol, while HitNotFound clears
 * the image.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.Model;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.Model;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips {
    using SeaSpace = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.Model.SeaSpace;
    internal class BattleShipsCellContent : CellContent {
        public SeaSpace SeaSpace { get; }

        /// <summary>
        /// Caption and image start as null; SetImage supplies the image straight away.
        /// </summary>
        internal BattleShipsCellContent(SeaSpace seaSpace) : base(null, null) {        
            SeaSpace = seaSpace;
            // Both the add and remove delegates are passed, so the handler can be detached from
            // the space when this content is disposed.
            AddDisposableEventHandler(h => SeaSpace.SeaCellStateChanged += h,
                                             h => SeaSpace.SeaCellStateChanged -= h,
                                         (sender, args) => SetImage());
            SetImage();
        }

        private void SetImage() {
            switch (SeaSpace.SeaCellState) {
                case SeaCellState.Unexplored:
                    Image = BattleShipsConstants.Symbols.Unexplored;
                    break;    
                case SeaCellState.Hit:
                    Image = BattleShipsConstants.Symbols.Hit;
                    break;
                case SeaCellState.Miss:
                case SeaCellState.MissNotFound:
                    Image = BattleShipsConstants.Symbols.Miss;
                    break;
                case SeaCellState.HitNotFound:
                    Image = null;
                    break;
            }
        } 
    }
}
