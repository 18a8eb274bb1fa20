/*
 * Works out every way a search word can be written from one grid view model and returns each way
 * as a result: a route of cells to press plus the final cell. A match can come from cells whose
 * own commands insert text, from words shown in "Prediction" or "WordList" auto-content cells
 * after pressing a cell that loads a word list, from the grid's own word list, or from the grid's
 * own insert-text commands. Word-list cases load the list into the live auto-content source, page
 * through the paginator to find where the word lands, and count the "more" presses needed. They
 * then put the source's items or word list and the page back, partly in finally blocks. The
 * cell/command list from GetCellCommandList is meant to be passed back into FindWriteWord. Words
 * match only when the whole trimmed text equals the search text, ignoring case and non-spacing
 * marks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.Windows.FindWord.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Prediction;
using SyreVan.Text.ObjectModel;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.Windows.FindWord;
using WordList = SyreVan.Grids.Storage.Grid3.Grids.WordList;
using Command = SyreVan.Grids.Storage.Grid3.Common.Command;

/// <summary>
/// Holds one search text and the grid set view model whose culture drives every comparison, so a
/// new instance is needed for each search word.
/// </summary>
public class GridSearcher
{
    private IGridSetViewModel _gridSetViewModel;
    private string _searchText;

    public GridSearcher(IGridSetViewModel gridSetViewModel, string searchText)
    {
        _gridSetViewModel = gridSetViewModel;
        _searchText = searchText;
    }

    /// <summary>
    /// Pairs each cell with its commands in order, skipping cells with no command list. A cell
    /// stops contributing at its first word-list-changing command if the cell also has any jump
    /// command. For example, commands [InsertText, ChangeWordList, Jump] yield only the InsertText
    /// pair.
    /// </summary>
    public List<Tuple<Cell, Command>> GetCellCommandList(GridViewModel grid) =>
        grid.Model.Grid.Cells.Where(c => c.Content.Commands != null)
            .SelectMany(c => c.Content.Commands.TakeWhile(x => !IsJumpAndChangeWordList(c, x)),
                (cell, command) => new Tuple<Cell, Command>(cell, command)).ToList();

    /// <summary>
    /// True only for a ChangeWordList or PredictThis command in a cell that also holds a jump
    /// anywhere in its list; such a list would be loaded into another grid.
    /// </summary>
    private static bool IsJumpAndChangeWordList(Cell c, Command x)
    {
        if (IsWordListChangingCommand(x))
        {
            return c.Content.Commands.Any(y => y.CommandDefinition.IsJumpCommand);
        }

        return false;
    }

    public static bool IsWordListChangingCommand(Command x) =>
        x.CommandDefinition == ChangeWordListCommandDefinition.Instance ||
        x.CommandDefinition == PredictThisCommandDefinition.Instance;

    /// <summary>
    /// Collects results in a fixed order: direct text cells, PredictThis cells, ChangeWordList
    /// cells, the grid's own word list, then grid-level text. Cancellation is checked between steps
    /// and stops further work, but results already gathered are still returned.
    /// </summary>
    public List<FindWordResultViewModel> FindWriteWord(GridViewModel grid, List<FindWordCellViewModel> route,
        List<Tuple<Cell, Command>> listCellCommands, CancellationToken cancellationToken)
    {
        //Find any cells that insert text
        var filteredCells = listCellCommands
            .Where(c => c.Item2.CommandDefinition == InsertTextCommandDefinition.Instance)
            .Select(c => new Tuple<string, Cell>(GrammarCommandDefinition.GetText(c.Item2.Parameters).Text,
                c.Item1)).ToList();
        // Caption-inserting cells are appended after the InsertText entries, so the grouping below
        // keeps the caption when a cell has both kinds.
        filteredCells.AddRange(listCellCommands
            .Where(c => c.Item2.CommandDefinition == InsertCellTextCommandDefinition.Instance).Select(
                c => new Tuple<string, Cell>(c.Item1.Content.CaptionAndImage.Caption, c.Item1)));

        // Keeps one text per cell: the last entry for that cell. Two InsertText commands in one
        // cell leave only the second text.
        filteredCells = filteredCells.GroupBy(c => c.Item2).Select(cell => cell.Last()).ToList();

        var GridFindResults = new List<FindWordResultViewModel>();

        // Direct matches need no extra press, so the route is used as given with the matching cell
        // as the target.
        GridFindResults.AddRange(filteredCells.Where(i => FindInText(i.Item1)).Select(t =>
            new FindWordResultViewModel(route, new FindWordCellViewModel(grid, GetCellViewModel(t.Item2, grid)))));

        // Only cells that write no text themselves are tried. A cell yields one pass per matching
        // word in its list, so a list holding the word twice gives two passes.
        foreach (var cellCommand in GetWordListUpdatingCells(listCellCommands, filteredCells,
                     PredictThisCommandDefinition.Instance))
        {
            if (cancellationToken.IsCancellationRequested)
            {
                break;
            }

            // The indexer result is checked with ?. below, and a grid with no prediction cells on
            // screen is skipped.
            var autoContentPaginator = grid.AutoContentPaginators["Prediction"];
            if ((autoContentPaginator?.Source is PredictionAutoContentSource autoContentSource) &&
                autoContentPaginator.AutoContentCellsOnGridCount > 0)
            {
                CellContentBase restoreItem = null;

                // Snapshot of the current predictions, put back in the finally block so the live
                // grid is left as it was even if the search throws.
                var predictThisItems =
                    autoContentSource.GetItems(out restoreItem).Cast<PredictionCellContent>().ToList();
                try
                {
                    var words = PredictThisCommandDefinition.GetWordList(cellCommand.Item2.Parameters);
                    var newItems = words.Items
                        .Select(x => new PredictionCellContent(x, InsertAutoContentType.PredictionText,
                            grid.GridSet.TextProcessor)).ToList();

                    // Shows the cell's word list as predictions, as if the user had pressed that
                    // cell, so paging below reflects what the user would see.
                    autoContentSource.UpdatePredictions(newItems, true, true);
                    // Copy of the route plus the pressed cell; the shared route must stay
                    // unchanged for the later passes.
                    var tempRoute = new List<FindWordCellViewModel>(route);
                    var clickedCell = GetCellViewModel(cellCommand.Item1, grid);

                    tempRoute.Add(new FindWordCellViewModel(grid, clickedCell));

                    // Uses the first MorePredictions cell in the grid's command list whatever its
                    // direction; null here lets AddAutoContentCellMatches fall back to an
                    // automatic next-page cell.
                    var morePredictionsCell = GetMorePredictionsExplicitNextPageCell(grid, listCellCommands);
                    AddAutoContentCellMatches("Prediction",
                        tempRoute, grid, GridFindResults, autoContentPaginator, morePredictionsCell, predictThisItems,
                        newItems);
                }
                finally
                {
                    autoContentSource.UpdatePredictions(predictThisItems, true, true);
                }
            }
        }

        // Same pattern as the prediction pass, but it swaps the whole word list on the "WordList"
        // source and restores the old list afterwards.
        foreach (var cellCommand in GetWordListUpdatingCells(listCellCommands, filteredCells,
                     ChangeWordListCommandDefinition.Instance))
        {
            if (cancellationToken.IsCancellationRequested)
            {
                break;
            }

            var autoContentPaginator = grid.AutoContentPaginators["WordList"];
            if ((autoContentPaginator?.Source is WordListAutoContentSource autoContentSource) &&
                autoContentPaginator.AutoContentCellsOnGridCount > 0)
            {
                var currentWordList = autoContentSource.WordList;
                try
                {
                    var words = ChangeWordListCommandDefinition.GetWordList(cellCommand.Item2.Parameters);
                    // The pressed cell's list replaces the source's list for the search; the old
                    // reference is kept above to put back.
                    autoContentSource.SetWordList(words, true);

                    var tempRoute = new List<FindWordCellViewModel>(route);
                    var clickedCell = GetCellViewModel(cellCommand.Item1, grid);

                    tempRoute.Add(new FindWordCellViewModel(grid, clickedCell));

                    var morePredictionsCell = GetMoreWordListExplicitNextPageCell(grid, listCellCommands);
                    AddAutoContentCellMatches("WordList", tempRoute, grid, GridFindResults,
                        autoContentPaginator, morePredictionsCell);
                }
                finally
                {
                    autoContentSource.SetWordList(currentWordList, true);
                }
            }
        }


        // Only runs when the grid's own word list holds a matching word. No pressed cell is added,
        // because the list is there without any press.
        if (cancellationToken.IsCancellationRequested == false &&
            grid.Model.Grid.WordList.Items.Any(x => FindInText(x.Text.Text)))
        {
            var autoConentPaginator = grid.AutoContentPaginators["Prediction"];
            if ((autoConentPaginator?.Source is PredictionAutoContentSource autoContentSource) &&
                autoConentPaginator.AutoContentCellsOnGridCount > 0)
            {
                // Only these prediction sources show the grid's word list in prediction cells, so
                // only then are they loaded and searched.
                if (grid.Model.Grid.PredictionSource == GridPredictionSource.WordList ||
                    grid.Model.Grid.PredictionSource == GridPredictionSource.WordListThenPredictionText ||
                    grid.Model.Grid.PredictionSource == GridPredictionSource.SelectedText)
                {
                    var newItems = grid.Model.Grid.WordList.Items.Select(x => new PredictionCellContent(x,
                        InsertAutoContentType.PredictionText,
                        grid.GridSet.TextProcessor)).ToList();
                    var moreWordsCell = GetMorePredictionsExplicitNextPageCell(grid, listCellCommands);

                    CellContentBase restoreItem = null;
                    // The null-conditional lets a source with no items through; in that case
                    // nothing is restored in finally.
                    var predictThisItems = autoConentPaginator.Source.GetItems(out restoreItem)
                        ?.Cast<PredictionCellContent>()
                        .ToList();
                    try
                    {
                        autoContentSource.UpdatePredictions(newItems, true, true);

                        AddAutoContentCellMatches("Prediction", route, grid,
                            GridFindResults, autoConentPaginator, moreWordsCell);
                    }
                    finally
                    {
                        if (predictThisItems != null)
                        {
                            autoContentSource.UpdatePredictions(predictThisItems, true, true);
                        }
                    }
                }
            }

            if (cancellationToken.IsCancellationRequested == false)
            {
                var autoContentPaginator = grid.AutoContentPaginators["WordList"];
                if ((autoContentPaginator?.Source is WordListAutoContentSource wordListSource) &&
                    autoContentPaginator.AutoContentCellsOnGridCount > 0)
                {
                    var currentWordList = wordListSource.WordList;
                    try
                    {
                        // The list is only set when it differs, and restored under the matching
                        // test in finally. A source already showing the grid's list is never
                        // reset.
                        if (wordListSource.WordList != grid.Model.Grid.WordList)
                        {
                            wordListSource.SetWordList(grid.Model.Grid.WordList, true);
                        }

                        var morePredictionsCell = GetMoreWordListExplicitNextPageCell(grid, listCellCommands);
                        AddAutoContentCellMatches("WordList", route, grid, GridFindResults,
                            autoContentPaginator, morePredictionsCell);
                    }
                    finally
                    {
                        if (currentWordList != grid.Model.Grid.WordList)
                        {
                            wordListSource.SetWordList(currentWordList, true);
                        }
                    }
                }
            }
        }

        // InsertText commands on the grid itself run on entering it, so the last pressed cell in
        // the route counts as the target. The result's route is every earlier step.
        var grammarCellResults = grid.Model.Grid.Commands
            .Where(g => g.CommandDefinition == InsertTextCommandDefinition.Instance)
            .Select(t => GrammarCommandDefinition.GetText(t.Parameters))
            .Where(i => FindInText(i))
            .Select(t =>
            {
                // Needs a non-empty route when a match exists; Last throws on an empty list.
                var gridCell = route.Last();
                return new FindWordResultViewModel(
                    new List<FindWordCellViewModel>(route.Take(route.Count - 1)), gridCell);
            });

        GridFindResults.AddRange(grammarCellResults);

        return GridFindResults;
    }

    /// <summary>
    /// Returns the view model of the first MoreWords command set to the Next direction, or null
    /// when the grid has none.
    /// </summary>
    private static CellViewModel GetMoreWordListExplicitNextPageCell(GridViewModel grid,
        List<Tuple<Cell, Command>> listCellCommands)
    {
        var moreWordsCell = listCellCommands.FirstOrDefault(c =>
            (c.Item2.CommandDefinition == MoreWordsCommandDefinition.Instance
             && AutoContentPageCommandDefinition.GetPageDirection(c.Item2.Parameters) ==
             AutoContentPageDirection.Next))?.Item1;
        if (moreWordsCell == null)
        {
            return null;
        }

        return GetCellViewModel(moreWordsCell, grid);
    }

    private static CellViewModel GetMorePredictionsExplicitNextPageCell(GridViewModel grid,
        List<Tuple<Cell, Command>> listCellCommands)
    {
        // Unlike the word-list case, any MorePredictions command counts, whatever its direction.
        var morePredictionsCell = listCellCommands.Where(c =>
            c.Item2.CommandDefinition == MorePredictionsCommandDefinition.Instance).FirstOrDefault()?.Item1;
        if (morePredictionsCell == null)
        {
            return null;
        }

        return GetCellViewModel(morePredictionsCell, grid);
    }

    /// <summary>
    /// Keeps only commands of the given definition on cells not already writing text, and only the
    /// last such command per cell. It yields the cell/command pair once per word in that command's
    /// list that matches.
    /// </summary>
    private IEnumerable<Tuple<Cell, Command>> GetWordListUpdatingCells(List<Tuple<Cell, Command>> listCellCommands,
        List<Tuple<string, Cell>> filteredCells, CommandDefinition commandFilter)
    {
        return listCellCommands
            .Where(c =>
                (c.Item2.CommandDefinition == commandFilter && !filteredCells.Any(f => f.Item2 == c.Item1)))
            .GroupBy(c => c.Item1).Select(cell => cell.Last())
            .SelectMany(c => GetCommandWordList(c.Item2).Items.Where(i => FindInText(i.Text))
                .Select(t => new Tuple<Cell, Command>(c.Item1, c.Item2)));
    }

    private static WordList GetCommandWordList(Command c)
    {
        if (c.CommandDefinition is PredictThisCommandDefinition)
        {
            return PredictThisCommandDefinition.GetWordList(c.Parameters);
        }

        if (c.CommandDefinition is ChangeWordListCommandDefinition)
        {
            return ChangeWordListCommandDefinition.GetWordList(c.Parameters);
        }

        // Other command kinds give an empty list, so they yield no matches.
        return new WordList();
    }

    /// <summary>
    /// Finds the grid's auto-content cells for this source ID and, when any exist, searches their
    /// items page by page.
    /// </summary>
    private void AddAutoContentCellMatches(string autoContentID, List<FindWordCellViewModel> route,
        GridViewModel grid, List<FindWordResultViewModel> GridFindResults,
        AutoContentPaginator predictionPaginator, CellViewModel moreCellViewModel,
        List<PredictionCellContent> restoreItems = null, List<PredictionCellContent> predictThisItems = null)
    {
        // The query is lazy, so each later enumeration builds fresh view models. After a page
        // change the cells show that page's content.
        var autoContentPredictionCells = grid.Model.Grid.Cells
            .Where(c => c.Content.ContentType == CellType.AutoContent && c.Content.ContentSubType == autoContentID)
            .Select(c => GetCellViewModel(c, grid));
        if (autoContentPredictionCells.Any())
        {
            if (moreCellViewModel == null)
            {
                // With no explicit more cell, uses an auto-content cell acting as a Next page
                // navigator; it may still be null.
                moreCellViewModel = GetAutomaticMoreCell(autoContentPredictionCells);
            }

            ShowMoreCellClicks(route,
                grid, GridFindResults, autoContentPredictionCells, predictionPaginator, moreCellViewModel,
                restoreItems, predictThisItems);
        }
    }

    /// <summary>
    /// Picks the first auto-content cell showing a page navigator pointing Next, or null when none
    /// does.
    /// </summary>
    private static CellViewModel GetAutomaticMoreCell(IEnumerable<CellViewModel> autoContentPredictionCells)
    {
        return autoContentPredictionCells.FirstOrDefault(x =>
        {
            var pageNavigatorContent =
                (x.AutoContent.CaptionAndImageContent as CellAutoContentCaptionAndImageContentViewModel)
                ?.Content as AutoContentPageNavigatorCellContent;
            if (pageNavigatorContent == null)
            {
                return false;
            }

            return pageNavigatorContent.Direction == AutoContentPageDirection.Next;
        });
    }

    /// <summary>
    /// Moves the paginator to locate each matching item and records the presses needed. The
    /// paginator is left on its starting page, or on the index layout, at the end.
    /// </summary>
    private void ShowMoreCellClicks(List<FindWordCellViewModel> route, GridViewModel grid,
        List<FindWordResultViewModel> GridFindResults, IEnumerable<CellViewModel> autoContentCells,
        AutoContentPaginator predictionPaginator, CellViewModel moreCell,
        List<PredictionCellContent> restoreItems = null,
        List<PredictionCellContent> predictThisItems = null)
    {
        // Items are read from the source as a whole, not just the current page. A word is found
        // even when it is not on screen.
        var foundItems = predictionPaginator.Source.GetItems(out var restoreItem).ToList().Where(x => FindInText(x.Caption));

        // Remembered so the page can be restored after the loop moves the paginator around.
        var originalPage = predictionPaginator.CurrentPage;

        foreach (var foundItem in foundItems)
        {
            // Alphabet-indexed sources on grids with an index page are reached through an index
            // cell first, then more presses.
            if (predictionPaginator.Source.Indexing == AutoContentIndexing.Alphabet &&
                IsGridUsingIndexPage(grid))
            {
                // Shows the index page so its cells can be matched against the item's index
                // character.
                predictionPaginator.GoToPage(AutoContentPageDirection.Last);

                //We now need to calculate what page WE would include the word in and use that cells more command for the route
                var indexCharacter = AutoContentIndexPage.GetItemKey(foundItem, grid.GridSet.CultureInfo)[0];

                //This is based on how the alphabet index paginators work.
                var indexCell = autoContentCells.FirstOrDefault(x =>
                    x.AutoContent.CaptionAndImageContent.Caption != null &&
                    x.AutoContent.CaptionAndImageContent.Caption.ToUpper()
                        .Contains(indexCharacter.ToString()));
                // Falls back to a five-character range caption whose first and last characters
                // enclose the index character. For example, a caption "A - E" covers 'C' because
                // 'A' <= 'C' <= 'E'.
                if (indexCell == null)
                {
                    indexCell = autoContentCells.FirstOrDefault(x => x.AutoContent.CaptionAndImageContent.Caption !=
                                                                     null && x.AutoContent.CaptionAndImageContent.Caption.Length == 5 &&
                                                                     x.AutoContent.CaptionAndImageContent.Caption[0] <= indexCharacter &&
                                                                     x.AutoContent.CaptionAndImageContent.Caption[4] >= indexCharacter);
                }

                // Items with no matching index cell, or whose cell is not a select-index cell, get
                // no result.
                if (((CellAutoContentCaptionAndImageContentViewModel)indexCell?.AutoContent.CaptionAndImageContent)
                    ?.Content is SelectIndexCellContent selectIndexContent)
                {
                    var tempRoute = new List<FindWordCellViewModel>(route);
                    tempRoute.Add(new FindWordCellViewModel(grid, indexCell,
                        indexCell.AutoContent.CaptionAndImageContent.Caption,
                        indexCell.AutoContent.CaptionAndImageContent.Image as ISymbol));

                    // Jumps to the page the index cell opens, which is where the user lands after
                    // pressing it.
                    var page = selectIndexContent.Page;
                    predictionPaginator.GoToPage(page);

                    // For example, index page 3 and item on page 5 give two more presses, for
                    // pages 4 and 5.
                    var foundItemOnPage = predictionPaginator.GetPageIndexContainingCell(foundItem);

                    //Go the pages using the more cell.
                    for (var i = page + 1; i <= foundItemOnPage; i++)
                    {
                        // The automatic next cell is looked up again on each page because its
                        // content changes. The explicit more cell is used when none shows Next.
                        var moreOnPageCell = GetAutomaticMoreCell(autoContentCells) ?? moreCell;
                        tempRoute.Add(new FindWordCellViewModel(grid, moreOnPageCell,
                            moreOnPageCell.AutoContent.CaptionAndImageContent.Caption,
                            moreOnPageCell.AutoContent.CaptionAndImageContent.Image as ISymbol));

                        predictionPaginator.GoToPage(i);
                    }

                    // The item's cell view model is only found while its page is on screen, so the
                    // paginator is moved there first.
                    predictionPaginator.GoToPageContainingCell(foundItem);
                    var clickedCell = predictionPaginator.AutoContentsCellsOnGrid.FirstOrDefault(x =>
                        ((CellAutoContentCaptionAndImageContentViewModel)x.AutoContent.CaptionAndImageContent)
                        ?.Content == foundItem);
                    if (clickedCell != null)
                    {
                        GridFindResults.Add(new FindWordResultViewModel(tempRoute,
                            new FindWordCellViewModel(grid, clickedCell as CellViewModel, foundItem.Caption,
                                foundItem.Image)));
                    }
                }
            }
            else
            {
                // The page index equals the number of more presses from the first page. For
                // example, an item on page 2 needs two presses.
                var requiredClicks = predictionPaginator.GetPageIndexContainingCell(foundItem);
                predictionPaginator.GoToPage(AutoContentPageDirection.First);

                if (moreCell == null)
                {
                    moreCell = GetAutomaticMoreCell(autoContentCells);
                }

                // Items off the first page are skipped when no more cell exists, since they cannot
                // be reached. Items on page 0 are still reported.
                if (requiredClicks > 0 && moreCell == null)
                {
                    continue;
                }

                var newroute = new List<FindWordCellViewModel>(route);

                // Adds the same more cell once per press needed.
                for (var i = 1; i <= requiredClicks; i++)
                {
                    newroute.Add(new FindWordCellViewModel(grid, moreCell,
                        moreCell.AutoContent.CaptionAndImageContent.Caption,
                        moreCell.AutoContent.CaptionAndImageContent.Image as ISymbol));
                }

                // The paginator must show the item's page so its on-grid cell can be matched by
                // content.
                predictionPaginator.GoToPageContainingCell(foundItem);
                var clickedCell = predictionPaginator.AutoContentsCellsOnGrid.FirstOrDefault(x =>
                    ((CellAutoContentCaptionAndImageContentViewModel)x.AutoContent.CaptionAndImageContent)
                    ?.Content == foundItem);
                if (clickedCell != null)
                {
                    GridFindResults.Add(new FindWordResultViewModel(newroute,
                        new FindWordCellViewModel(grid, clickedCell as CellViewModel, foundItem.Caption,
                            foundItem.Image)));
                }
            }
        }

        // An alphabet source that began on page 0 is sent to its first page and then, if the grid
        // uses an index page, to the last page. Any other source returns to the page it was on.
        if (predictionPaginator.Source.Indexing == AutoContentIndexing.Alphabet && originalPage == 0)
        {
            predictionPaginator.GoToPage(AutoContentPageDirection.First);
            if (IsGridUsingIndexPage(grid))
            {
                predictionPaginator.GoToPage(AutoContentPageDirection.Last);
            }
        }
        else
        {
            predictionPaginator.GoToPage(originalPage);
        }
    }

    /// <summary>
    /// A grid uses an index page when any of its own commands is MoreWords with the Last direction.
    /// </summary>
    public static bool IsGridUsingIndexPage(GridViewModel grid)
    {
        return grid.Commands.Any(x =>
            x.CommandDefinition == MoreWordsCommandDefinition.Instance &&
            AutoContentPageCommandDefinition.GetPageDirection(x.Parameters) == AutoContentPageDirection.Last);
    }

    /// <summary>
    /// Finds the view model at the cell's column and row; First throws when no view model is at
    /// that position.
    /// </summary>
    public static CellViewModel GetCellViewModel(Cell cell, GridViewModel grid)
    {
        return (CellViewModel)grid.Cells.First(x => x.Column == cell.X && x.Row == cell.Y);
    }

    private bool FindInText(TextBase textBase)
    {
        return FindInText(textBase.Text);
    }

    private bool FindInText(string textToFind)
    {
        return FindInText(textToFind, _searchText);
    }

    /// <summary>
    /// Null or empty text on either side never matches.
    /// </summary>
    private bool FindInText(string textToFind, string textToCompare)
    {
        if (String.IsNullOrEmpty(textToFind) || String.IsNullOrEmpty(textToCompare))
        {
            return false;
        }

        // Compare returning 0 means equal text, not containment. For example, " Café " matches
        // "cafe" after trimming, with case and accents ignored.
        return _gridSetViewModel.CultureInfo.CompareInfo.Compare(textToFind.Trim(), textToCompare.Trim(),
                   System.Globalization.CompareOptions.IgnoreCase |
                   System.Globalization.CompareOptions.IgnoreNonSpace) == 0;
    }
}
