/*
 * Supplies the sea cells for the battleships auto-content cells. GetItems reads the board through
 * the stored delegate on every call and wraps each space in a BattleShipsCellContent. GetCommands
 * gives an unexplored space one Strike command carrying its X and Y, and gives any other space
 * none. The automatic "more" paging is turned off and no last-page item is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.AutoContentCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.Model;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.Model;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips {
    using SeaSpace = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.Model.SeaSpace;
    public class BattleShipsAutoContentSource : AutoContentSource {
        private readonly System.Func<Board<SeaSpace>> _getBoard;
        public static CellContentBase CreateSampleContent(int index) {
            // The index is ignored; every sample is an unexplored "Sea" cell.
            return new CellContent("Sea", BattleShipsConstants.Symbols.Unexplored);
        }

        /// <summary>
        /// The delegate is kept instead of a board, so each GetItems call reads whatever board it
        /// returns at that moment.
        /// </summary>
        internal BattleShipsAutoContentSource(Func<Board<SeaSpace>> getBoard) {
            _getBoard = getBoard;
        }

        public override AutoContentInfoDefinitionBase CellInfo => BattleShipsAutoContentInfo.Instance;

        public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem) {
            optionalLastPageItem = null;
            // Items follow the board's enumeration order, and that order decides which auto cell
            // shows which space.
            return _getBoard().Select(s => new BattleShipsCellContent(s));
        }

        public override bool IsAutomaticMoreEnabled => false;

        public override IEnumerable<Command> GetCommands(CellContentBase cellContent) {
            // The cast expects content made by GetItems; any other content type throws
            // InvalidCastException.
            var seaSpace = (BattleShipsCellContent) cellContent;
            if (seaSpace.SeaSpace.SeaCellState == SeaCellState.Unexplored) {
                var command = new Command(StrikeCommandDefinition.Instance);
                StrikeCommandDefinition.SetX(command.Parameters, seaSpace.SeaSpace.X);
                StrikeCommandDefinition.SetY(command.Parameters, seaSpace.SeaSpace.Y);
                yield return command;
            }
        }
    }
}
