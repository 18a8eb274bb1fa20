/*
 * Translates one grid between the Grid2 and Grid3 formats, in both directions. Convert builds a
 * single CellConverterContext from the shared GridConverterContext, a coordinate converter and a
 * scan block converter, and hands it to the cell, command and word list converters. It then adds
 * the self-closing command, splits a chat workspace, shrinks or clips oversized content, and
 * checks the workspace count. ConvertBack rebuilds a Grid2 grid using the grid set's cell styles
 * and theme, recovers the workspace position, and may turn the last word list cell into a "More"
 * paging cell.
 */
using System;
using System.Linq;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common;
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid2.UserSettings;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    /// <summary>
    /// Converter from Grid2 format grids to Grid 3 format grids.
    /// </summary>
    public static class GridConverter
    {
        /// <summary>
        /// Converts a Grid2 format grid to a Grid3 format grid.
        /// </summary>
        public static Grid3.Grids.Grid Convert
            (GridConverterContext gridContext,
             string gridName,
             Grid2.Grids.Grid g2Grid,
             Grid2.Grids.WordList g2WordList,
             Grid2.Grids.Phrases g2Phrases,
             Grid2WorkspaceAndState g2Workspace,
             bool flipRightToLeft)
        {
            // One context is shared by every cell and command of this grid. It carries the
            // coordinate converter, which is built from the column count and the flipRightToLeft
            // flag, the scan block converter, and the Grid2 workspace kind, state and position.
            var cellContext = new CellConverterContext(gridContext, gridName, new CoordinateConverter(g2Grid.Cols, flipRightToLeft), new ScanBlockConverter(g2Grid.Rows, g2Grid.Cols, g2Grid.CustomBlockScan), g2Workspace.Workspace, g2Workspace.State, g2Grid.WorkspaceX, g2Grid.WorkspaceY);

            // Only the first of the Grid2 background colours is carried over. Column and row
            // definitions are created from the counts alone. ComputerControl is true only for the
            // ComputerControl workspace.
            var g3Grid = new Grid3.Grids.Grid(true, g2Grid.Cols, g2Grid.Rows)
            {
                BackgroundColour = g2Grid.BackgroundColour1,
                BackgroundImage = FileDataConverter.Convert(g2Grid.BackgroundImage),
                Cells = CellCollectionConverter.Convert(cellContext, g2Grid.Cells),
                ColumnDefinitions = new ColumnDefinitionCollection(g2Grid.Cols),
                Commands = CommandCollectionConverter.Convert(g2Grid.Commands, new CommandConversionContext(cellContext, string.Empty, null)),
                ComputerControl = g2Workspace.Workspace == Workspace.ComputerControl,
                PredictionSource = GridPredictionSourceConverter.Convert(g2Grid.PredictionSource),
                RowDefinitions = new RowDefinitionCollection(g2Grid.Rows),
                WordList = WordListConverter.Convert(g2WordList, cellContext.GridContext, g2Phrases),
                ScanBlockAudioDescriptions = ScanBlockAudioDescriptionCollectionConverter.Convert(g2Grid.Cues)
            };

            // The Grid2 cues feed both the scan block descriptions and these row and column
            // descriptions. These calls fill definitions that exist only once the grid has been
            // constructed.
            RowColumnAudioDescriptionConverter.Convert(g3Grid.ColumnDefinitions, g2Grid.Cues);
            RowColumnAudioDescriptionConverter.Convert(g3Grid.RowDefinitions, g2Grid.Cues);
            if (g2Grid.SelfClosing)
            {
                // ConvertBack sets SelfClosing by looking for this same command definition
                // instance among the grid commands.
                g3Grid.Commands.Add(new Command(ToggleSelfClosingCommandDefinition.Instance, p => ToggleCommandDefinition.SetToggleActionType(p, ToggleAction.On)));
            }
            if (g2Workspace.Workspace == Workspace.TextChatMessages)
            {
                // This runs before ShrinkOrClip, so the chat history cells it adds are also shrunk
                // or clipped.
                ConvertTextChatMessagesWorkspace(g3Grid);
            }

            /*
             Turn the content of the grid and all sub grids to shrink or clip to fit in 20 x 20. All the cells are converted as if they won't suffer
             the damage.
             */
            LargeGridConverter.ShrinkOrClip(g3Grid);

            // Two or more workspace cells throw a plain Exception instead of returning the grid.
            if (g3Grid.Cells.Where(c => c.Content.ContentType == CellType.Workspace).Count() > 1)
                throw new Exception("Invalid grid.");
            return g3Grid;
        }

        /// <summary>
        /// Splits a Chat workspace cell that spans several rows into a one-row workspace plus one
        /// "Chat.History" auto content cell for each remaining row. Example: a workspace at Y=2
        /// with RowSpan 3 keeps Y=2 with span 1, and history cells are added at Y=3 and Y=4.
        /// </summary>
        static void ConvertTextChatMessagesWorkspace(Grid3.Grids.Grid grid)
        {
            // SingleOrDefault throws if two Chat workspace cells exist. A missing or single-row
            // workspace leaves the grid unchanged.
            Grid3.Grids.Cell workspaceCell = grid.Cells.SingleOrDefault(x => x.Content.ContentType == CellType.Workspace && x.Content.ContentSubType == "Chat");

            if (workspaceCell == null || workspaceCell.RowSpan == 1)
                return;

            int workspaceHeight = workspaceCell.RowSpan;
            workspaceCell.RowSpan = 1; // Reduce workspace back to using just a single row, and add the missing rows after it instead.

            // Runs workspaceHeight - 1 times, filling exactly the rows the workspace gave up.
            for (int i = 1; i <= workspaceHeight - 1; i++)
            {
                // Each history cell keeps the workspace's column and column span, and takes its
                // border colour from the Chat command category.
                grid.Cells.Add(new Grid3.Grids.Cell()
                {
                    X = workspaceCell.X,
                    Y = workspaceCell.Y + i,
                    Content = new CellContentModel(CellType.AutoContent, "Chat.History", null)
                    {
                        Style = new StyleCellContent()
                        {
                            BasedOnStyle = "Auto content",
                            BorderColour = Grid3.Common.CommandCategories.Chat.DefaultColour
                        }
                    },
                    ColumnSpan = workspaceCell.ColumnSpan,
                    RowSpan = 1
                });
            }
        }

        /// <summary>
        /// Converts a Grid3 format grid back Grid2 format grid.
        /// </summary>
        public static Grid2.Grids.Grid ConvertBack(GridSet g3GridSet, Grid3.Grids.Grid g3Grid)
        {
            // No right-to-left flip is applied on the way back.
            var coordinateConverter = new CoordinateConverter(g3Grid.ColumnDefinitions.Count, false);

            // The theme info goes to the cell converter together with the set's cell styles and
            // the grid background colour.
            var themeInfo = Grid3.Styles.ThemeInfo.ForTheme(g3GridSet.Settings.Appearance.Theme);
            // The single Grid3 background colour fills both Grid2 colours. A background image
            // selects PictureCorner, otherwise Colour is used. CustomBlockScan is always true, and
            // the licence key comes from the grid set settings.
            var g2Grid = new Grid2.Grids.Grid
            {
                BackgroundColour1 = g3Grid.BackgroundColour,
                BackgroundColour2 = g3Grid.BackgroundColour,
                BackgroundImage = FileDataConverter.ConvertBack(g3Grid.BackgroundImage),
                BackgroundStyle = g3Grid.BackgroundImage == null ? GridBackgroundStyle.Colour : GridBackgroundStyle.PictureCorner,
                Cells = CellCollectionConverter.ConvertBack(coordinateConverter,
                                                            g3Grid.Cells,
                                                            g3GridSet.CellStyles.Styles,
                                                            themeInfo,
                                                            g3Grid.BackgroundColour),
                Cols = g3Grid.ColumnDefinitions.Count,
                Commands = CommandCollectionConverter.ConvertBack(g3Grid.Commands),
                CustomBlockScan = true,
                LicenceKey = g3GridSet.Settings.LicenceKey,
                PredictionSource = GridPredictionSourceConverter.ConvertBack(g3Grid.PredictionSource),
                Rows = g3Grid.RowDefinitions.Count,
                SelfClosing = g3Grid.Commands.Any(c => c.CommandDefinition == ToggleSelfClosingCommandDefinition.Instance)
            };

            // Only the first workspace cell is used. Its X converts back together with its column
            // span. With no workspace cell, both coordinates are -1.
            var workspaceCell = g3Grid.Cells.FirstOrDefault(x => x.Content.ContentType == CellType.Workspace);
            if (workspaceCell != null)
            {
                g2Grid.WorkspaceX = coordinateConverter.ConvertXBack(workspaceCell.X, workspaceCell.ColumnSpan);
                g2Grid.WorkspaceY = coordinateConverter.ConvertYBack(workspaceCell.Y);
            }
            else
            {
                g2Grid.WorkspaceX = g2Grid.WorkspaceY = -1;
            }

            // Paging is added only when there are at least two word list cells and the Grid3 word
            // list has more items than cells. Example: 3 cells and 10 items qualify, so the cell
            // with the highest Y, then the highest X, becomes a "More" button.
            var g2WordList = g2Grid.Cells.Where(c => c.AutoContentType == CellAutoContent.WordList).ToList();
            if (g2WordList.Count > 1 && g3Grid.WordList.Items.Count > g2WordList.Count)
            {
                // A cell with null Commands counts as having no next-page command. Parameter 1 is
                // compared with the WordList enum name.
                bool noneHaveNextPage = g2Grid.Cells.All(cell =>
                                                     cell.Commands == null
                                                     || cell.Commands.All(c => !(c.Id == "autocells.nextpage" && c.Parameters[1].Value == CellAutoContent.WordList.ToString())));
                if (noneHaveNextPage)
                {
                    // select last cell in the series
                    var nextPageCommand = new Grid2.Common.Command();
                    nextPageCommand.Parameters[1] = new Grid2.Common.CommandParameter(CellAutoContent.WordList.ToString());
                    nextPageCommand.Id = "autocells.nextpage";
                    var lastCellInSeries = g2WordList.OrderBy(c => c.Y).ThenBy(c => c.X).Last();
                    // The reused cell stops being a word list slot and gets the next-page symbol,
                    // a translated caption and a fresh command list.
                    lastCellInSeries.AutoContentType = CellAutoContent.None;
                    lastCellInSeries.Image = new Grid2.Grids.GridImage() {SymbolReference = "[GRID2X]autocells.nextpage.wmf"};
                    lastCellInSeries.Caption = StringTranslator.T("More", "Auto Content");
                    lastCellInSeries.Commands = new Grid2.Common.CommandCollection();
                    lastCellInSeries.Commands.Add(nextPageCommand);
                }
            }

            return g2Grid;
        }
    }
}
