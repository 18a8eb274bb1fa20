/*
 * Sets up and restyles the battleships grid. PopulateGrid pads the grid to at least ten columns
 * and ten rows and adds a small-width column. It sets every cell's spans to one, fills column
 * index 10 with a sidebar of controls and ship markers, and fills columns 0 to 9 of every row with
 * auto-content cells fed by the "BattleShipsSea" source. UpdateCellStyle and
 * SetShipSideBarIndicator then recolour individual cells during play. They reach cells by the same
 * [column, row] indexing and the ship-name captions that PopulateGrid laid down.
 */
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.Model;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.Model;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using CommandDefinition = SyreVan.Grids.Storage.Grid3.Common.CommandDefinition;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips {
    using SeaSpace = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.Model.SeaSpace;
    internal static class BattleShipGridFactoryHelperGenerationManager {
        internal static void PopulateGrid(BattleShipsPlugIn plugIn, GridViewModel grid) {
            //Grids need to be at least 10x10
            while(grid.ColumnDefinitions.Count() < 10) {
                grid.ColumnDefinitions.Add(new ColumnDefinitionViewModel());
                grid.Cells.InsertColumn(1, InsertRowColumnPosition.Before);
            }

            // Need a column thinner than default width for widgets
            if(!grid.ColumnDefinitions.Any(c => c.Width == ColumnRowSize.Small)) {
                // Added only when no column is already Small; a grid that already has one keeps it
                // and gets no extra column.
                grid.ColumnDefinitions.Add(new ColumnDefinitionViewModel {Width = ColumnRowSize.Small});
                grid.Cells.InsertColumn(10, InsertRowColumnPosition.After);
            }

            // Rows are padded the same way. The row count reached here sets how many rows the sea
            // loop at the end fills, because that loop runs to RowCount.
            while (grid.RowDefinitions.Count() < 10) {
                grid.RowDefinitions.Add(new RowDefinitionViewModel());
                grid.Cells.InsertRow(1, InsertRowColumnPosition.Before);
            }

            // Every span is set back to 1 so that each [column, row] index written below addresses
            // a single one-slot cell.
            foreach(CellViewModelBase cell in grid.Cells) {
                cell.ColumnSpan = 1;
                cell.RowSpan = 1;
            }

            grid.Cells.AddMissingCells();
            grid.Background = new SolidColorGridBackground(CommandColors.Denim);

            // The sidebar sits in column index 10: jump back in row 0, the bombs cell in row 1,
            // new game in row 2, and the ships from row 4 down. Each sidebar cell gets its own
            // style view model, so colours set on one ship cell do not change another.
            grid.Cells[10, 0].Content = CreateCellContent(JumpBackCommandDefinition.Instance, CreateSideBarStyleViewModel(grid));
            
            var style = new CellStyleContentViewModel(grid.GridSet.GridSetStyles.GetBuiltInStyle(CommandCategories.InteractiveLearning), new StyleCellContent());
            var bombModel = new CellContentModel() {CaptionAndImage = new CaptionAndImageCellContent("Bombs", "Bombs")};
            // The bombs cell is built by the first live cell type registered on the plug-in
            // definition. At least one must exist, since FirstOrDefault gives null on an empty
            // list and the call then fails.
            grid.Cells[10, 1].Content = plugIn.Definition.LiveCellTypes.FirstOrDefault().ViewModelFabricator(plugIn, new LiveCellFabricationParameters() {Model = bombModel, Style = style, Language = grid.Language, TextProcessor = grid.GridSet.TextProcessor});

            grid.Cells[10, 2].Content = CreateCellContent(NewGameCommandDefinition.Instance, CreateSideBarStyleViewModel(grid));

            // Ships take one row each from row 4, in ShipSet order; with n ships they fill rows 4
            // to 3 + n.
            var x = 4;
            foreach (var battleShip in BattleShipsConstants.ShipSet) {
                grid.Cells[10, x].Content = CreateBattleShipCellContent(battleShip, CreateSideBarStyleViewModel(grid));
                // Background and border both take the ship's colour. The caption set from the ship
                // name is what SetShipSideBarIndicator searches for later.
                grid.Cells[10, x].Content.StyleContent.BackgroundColor = battleShip.Color;
                grid.Cells[10, x].Content.StyleContent.BorderColor = battleShip.Color;
                x++;
            }

            // Only columns 0 to 9 are filled, which leaves the sidebar column alone. Each sea cell
            // gets a fresh style: a Mariner rounded rectangle with WhiteSmoke text.
            for (int y = 0; y < grid.Cells.RowCount; y++) {
                for (int cellX = 0; cellX < 10; cellX++) {
                    grid.Cells[cellX, y].Content = CreateAutoContent(grid.Model.Grid, new CellStyleContentViewModel(grid.GridSet.GridSetStyles.GetBuiltInStyle("Auto content"), new StyleCellContent
                    {
                        BackColour = CommandColors.Mariner,
                        BackgroundShape =
                            CellBackgroundShape.RoundedRectangle,
                        FontColour = CommandColors.WhiteSmoke
                    }));
                }
            }
        }

        /// <summary>
        /// Picks colours from the space's state. A hit shows the ship's colour once that ship is
        /// sunk and Valencia before then. HitNotFound shows the ship's colour, and MissNotFound
        /// shows IronGray. ship is read only for a sunk Hit and for HitNotFound. Any state not
        /// listed leaves the colours unchanged.
        /// </summary>
        internal static void UpdateCellStyle(CellViewModelBase cell, SeaSpace seaSpace, ShipDefinition ship, bool isSunk) {
            switch (seaSpace.SeaCellState) {
                case SeaCellState.Unexplored:
                    cell.Content.StyleContent.BackgroundColor = CommandColors.Mariner;
                    cell.Content.StyleContent.FontColor = CommandColors.Chambray;
                    break;
                case SeaCellState.Hit:
                    cell.Content.StyleContent.BackgroundColor = isSunk ? ship.Color : CommandColors.Valencia;
                    cell.Content.StyleContent.FontColor = CommandColors.WhiteSmoke;
                    break;
                case SeaCellState.Miss:
                    cell.Content.StyleContent.BackgroundColor = CommandColors.Mariner;
                    cell.Content.StyleContent.FontColor = CommandColors.WhiteSmoke;
                    break;
                case SeaCellState.HitNotFound:
                    cell.Content.StyleContent.BackgroundColor = ship.Color;
                    cell.Content.StyleContent.FontColor = CommandColors.WhiteSmoke;
                    break;
                case SeaCellState.MissNotFound:
                    cell.Content.StyleContent.BackgroundColor = CommandColors.IronGray;
                    cell.Content.StyleContent.FontColor = CommandColors.WhiteSmoke;
                    break;
            }
        }

        internal static void SetShipSideBarIndicator(GridViewModel grid, ShipDefinition shipDefinition, bool isSunk) {
            // Finds the first cell whose caption equals the ship name, which is the sidebar cell
            // made in PopulateGrid. With no match, FirstOrDefault gives null and reading Content
            // throws.
            var styleContent = grid.Cells.FirstOrDefault(c => c.Content.CaptionAndImageContent.Caption == shipDefinition.Name).Content.StyleContent;
            if (isSunk) {
                styleContent.FontColor = CommandColors.WellRead;
            } else {
                // When the ship is not sunk, the override flag is cleared instead of a colour
                // being set.
                styleContent.IsFontColorOverride = false;
            }
        }

        private static CellContentViewModel CreateAutoContent(SyreVan.Grids.Storage.Grid3.Grids.Grid grid, CellStyleContentViewModel style) {
            var caption = new CellAutoContentCaptionAndImageContentViewModel(true);

            // The same "BattleShipsSea" name is given to both the content and its commands, with
            // the commands taken from the grid's unfiltered auto-content commands.
            return new CellContentViewModel(CellType.Auto, "BattleShipsSea", null, caption, style, new AutoContentCellCommandsContentViewModel(grid.GetUnfilteredAutoContentCommands(), "BattleShipsSea"));
        }

        /// <summary>
        /// A command-type cell showing the ship's name and symbol, with an empty command list.
        /// </summary>
        private static CellContentViewModel CreateBattleShipCellContent(ShipDefinition ship, CellStyleContentViewModel style) {
            return new CellContentViewModel(
                CellType.Command,
                null,
                null,
                new CellEditableCaptionAndImageContentViewModel(new CaptionAndImageCellContent()) {Caption = ship.Name, ImageSymbol = ship.Symbol},
                style,
                new CellEditableCommandsContentViewModel());
        }

        private static CellContentViewModel CreateCellContent(CommandDefinition definition, CellStyleContentViewModel style) {
            return new CellContentViewModel(
                CellType.Command,
                null,
                null,
                new CellEditableCaptionAndImageContentViewModel(new CaptionAndImageCellContent()) {Caption = definition.CellCaption, ImageSymbol = definition.GetSymbols().FirstOrDefault()},
                style,
                new CellEditableCommandsContentViewModel(new Command(definition)));
        }

        private static CellStyleContentViewModel CreateSideBarStyleViewModel(GridViewModel grid) {
            // Builds a new view model on every call, so no two sidebar cells share a style object.
            return new CellStyleContentViewModel(grid.GridSet.GridSetStyles.GetBuiltInStyle(CommandCategories.InteractiveLearning), new StyleCellContent());
        }
    }
}
