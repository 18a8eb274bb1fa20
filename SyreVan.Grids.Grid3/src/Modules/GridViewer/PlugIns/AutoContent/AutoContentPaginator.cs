/*
 * Splits the items of an auto-content source into pages that fit the grid's auto-content cells,
 * and pushes the current page's content and commands into those cells. The constructor stores the
 * cells first and then does a first load. Each source change re-sorts the items and rebuilds the
 * pages through UpdatePages. Navigation methods only set the page number or the index flag and
 * then call UpdateCells, which clamps the page number, fills every cell, updates grammar cells and
 * raises the targets-available event. GetAbsoluteItemIndex and PreviewMoveItem serve editing by
 * mapping cell positions to item indexes and by reordering the shown page in place.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Grammar;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.Utils;
using SyreVan.Text.TextProcessing.Grammar;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
    public class AutoContentPaginator : SyreVan.ComponentModel.ViewModelBase
    {
        /// <summary>
        /// Non-null only when the source is an EditingAutoContentSource; it is then asked to keep
        /// enough content entries for the cells.
        /// </summary>
        private readonly EditingAutoContentSource _editingSource;
        private readonly GridViewModel _grid;
        private readonly List<AutoContentPage> _pages = new List<AutoContentPage>();
        private readonly CultureInfo _cultureInfo;

        private IEnumerable<CellContentBase> _items;
        /// <summary>
        /// Filled through the out parameter of Source.GetItems and placed only on the last page,
        /// after the regular items.
        /// </summary>
        private CellContentBase _optionalLastPageItem;

        /// <summary>
        /// Built lazily in UpdateCells from the current pages and reset to null on every rebuild,
        /// so it never describes old pages.
        /// </summary>
        private AutoContentIndexPage _indexPage;
        private bool _isIndexDisplayed;

        private AutoContentPageDirection[] _pageCommandsOnGrid;
        private CellViewModelBase[] _autoContentCellsOnGrid;

        public AutoContentSource Source { get; }
        public int PageCount { get { return _pages.Count; } }
        public string AutoContentType { get { return Source.CellInfo.CellSubType; } }
        public int AutoContentCellsOnGridCount { get { return _autoContentCellsOnGrid.Length; } }
        /// <summary>
        /// Wraps the current array in a new read-only view on each call.
        /// </summary>
        public IReadOnlyCollection<CellViewModelBase> AutoContentsCellsOnGrid { get { return new ReadOnlyCollection<CellViewModelBase>(_autoContentCellsOnGrid); } }

        public AutoContentPaginator(CultureInfo cultureInfo, AutoContentSource source, CellViewModelBase[] autoContentCellsOnGrid, AutoContentPageDirection[] pageCommandsOnGrid = null, GridViewModel grid = null)
        {
            _cultureInfo = cultureInfo;
            _grid = grid;
            Source = source;
            _editingSource = source as EditingAutoContentSource;
            // Subscribes so that every change in the source re-sorts the items and rebuilds the
            // pages.
            AddDisposableEventHandler<EventHandler<AutoContentChangedEventArgs>>(h => Source.AutoContentChanged += h, h => Source.AutoContentChanged -= h, OnSourceAutoContentChanged);
            // The cells must be stored before the first load, because UpdatePages and UpdateCells
            // read their count.
            UpdateGridAutoContentCells(autoContentCellsOnGrid, pageCommandsOnGrid ?? new AutoContentPageDirection[0]);
            OnSourceAutoContentChanged(this, new AutoContentChangedEventArgs(allowRaiseTargetsAvailableEvent: true, goToFirstPage: true));
        }

        private int _currentPage;
        public int CurrentPage
        {
            get { return _currentPage; }
            private set
            {
                _currentPage = value;
                NotifyOfPropertyChange("CurrentPage");
            }
        }

        public void GoToPage(AutoContentPageDirection pageDirection)
        {
            // An index request falls back to the first page when the source doesn't add an index
            // page.
            if (pageDirection == AutoContentPageDirection.ToIndexPage && !Source.Indexing.HasFlag(AutoContentIndexing.AddIndexPage))
            {
                pageDirection = AutoContentPageDirection.ToFirstPage;
            }

            switch (pageDirection)
            {
                case AutoContentPageDirection.ToNextPage:
                    // Page numbers aren't checked here; UpdateCells wraps them, so going next from
                    // the last page shows page 0.
                    GoToPage(_currentPage + 1);
                    break;
                case AutoContentPageDirection.ToPreviousPage:
                    // From page 0 this gives -1, which UpdateCells turns into the last page.
                    GoToPage(_currentPage - 1);
                    break;
                case AutoContentPageDirection.ToFirstPage:
                    GoToPage(0);
                    break;
                case AutoContentPageDirection.ToLastPage:
                    // -1 stands for the last page: UpdateCells maps any negative number to
                    // PageCount - 1, e.g. 3 pages give page 2.
                    GoToPage(-1);
                    break;
                case AutoContentPageDirection.ToIndexPage:
                    // CurrentPage is left as it is; only the flag makes UpdateCells show the index
                    // page.
                    _isIndexDisplayed = true;
                    UpdateCells();
                    break;
            }
        }

        public void GoToPage(int page)
        {
            // Any explicit page number leaves the index page.
            _isIndexDisplayed = false;
            CurrentPage = page;
            UpdateCells();
        }

        public void GoToPageContainingCell(CellContentBase cell)
        {
            var index = GetPageIndexContainingCell(cell);
            if (index != -1)
            {
                GoToPage(index);
            }
        }

        public int GetPageIndexContainingCell(CellContentBase cell)
        {
            // Returns -1 when no page holds the cell, and GoToPageContainingCell then does
            // nothing.
            return _pages.FindIndex(x => x.Contains(cell));
        }

        private void OnSourceAutoContentChanged(object sender, AutoContentChangedEventArgs args)
        {
            _isIndexDisplayed = false;
            // A null result from the source is treated as no items.
            var items = Source.GetItems(out _optionalLastPageItem) ?? Enumerable.Empty<CellContentBase>();
            if (Source.Indexing.HasFlag(AutoContentIndexing.ToSortedPages))
            {
                // Each later OrderBy re-sorts the whole sequence, but LINQ ordering is stable.
                // With both flags set, items end up grouped by index key and sorted by caption
                // inside each group. A RespectSortOrder sort then takes precedence over both.
                items = items.OrderBy(x => x.Caption, new NaturalStringComparer(_cultureInfo.CompareInfo.Compare));
            }
            if (Source.Indexing.HasFlag(AutoContentIndexing.AddIndexPage))
            {
                items = items.OrderBy(x => AutoContentIndexPage.GetItemKey(x, _cultureInfo), new NaturalStringComparer(_cultureInfo.CompareInfo.Compare));
            }
            if (Source.Indexing.HasFlag(AutoContentIndexing.RespectSortOrder))
            {
                items = items.OrderBy(x => Source.GetSortOrder(x));
            }
            // When any sort applies, this is a deferred query that runs again on every Count, Any,
            // foreach or ToList.
            _items = items;

            if (args.GoToFirstPage)
            {
                // Otherwise the old page number is kept, and UpdateCells wraps it if the new pages
                // are fewer.
                CurrentPage = 0;
            }

            UpdatePages(args.AllowRaiseTargetsAvailableEvent);
        }

        public void InvalidateGridAutoContentCells(CellViewModelBase[] autoContentCellsOnGrid, AutoContentPageDirection[] pageCommandsOnGrid)
        {
            // Pages are rebuilt only when either array differs element by element.
            if (!(
                _pageCommandsOnGrid.SequenceEqual(pageCommandsOnGrid) &&
                autoContentCellsOnGrid.SequenceEqual(_autoContentCellsOnGrid)))
            {
                UpdateGridAutoContentCells(autoContentCellsOnGrid, pageCommandsOnGrid);
                UpdatePages();
            }
        }

        private void UpdateGridAutoContentCells(CellViewModelBase[] autoContentCellsOnGrid, AutoContentPageDirection[] pageCommandsOnGrid)
        {
            _pageCommandsOnGrid = pageCommandsOnGrid;
            _autoContentCellsOnGrid = autoContentCellsOnGrid;

            // After doing this, we always have a sufficient number of content entries to represent everything that is on screen
            if (_editingSource != null)
            {
                // Makes sure the editing source holds at least one content entry per grid cell.
                _editingSource.EnsureContent(_autoContentCellsOnGrid.Length);
            }
        }

        public int GetAbsoluteItemIndex(int pageRelativeIndex)
        {
            // The last-page item goes at the end, so indexes can point one past the regular items.
            var items = _items.ToList();
            if (_optionalLastPageItem != null)
            {
                items.Add(_optionalLastPageItem);
            }

            // A position outside the cells means appending after every item, including the
            // last-page item.
            if (pageRelativeIndex < 0 || pageRelativeIndex >= _autoContentCellsOnGrid.Length)
            {
                // Assume that we want to append this item
                return items.Count;
            }

            if (_pages.Count == 0)
            {
                return 0;
            }

            var page = _pages[_currentPage];

            // A position past the page's content is the free slot after its last entry.
            if (pageRelativeIndex >= page.Count)
            {
                // This is the place for the empty cell, so return everything
                return items.IndexOf(page.Last()) + 1;
            }

            var cellContent = page[pageRelativeIndex];

            // For real cell content, we can simply return its index
            if (!cellContent.IsAutoContentNavigator && !(cellContent is EmptyCellContent))
            {
                // A real content cell maps straight to its own item index.
                return items.IndexOf(cellContent);
            }

            // If we have targeted the previous-page navigator item, we need to convert the index to the cell before it.
            // The whole purpose of the navigator cell is to go to the other page, not to insert content.

            do
            {
                // Walks backwards with a post-decrement until it reaches a real item. E.g. page
                // [A, B, Nav] with position 2 reads Nav, then B, and returns index of B + 1.
                cellContent = page[pageRelativeIndex--];
            } while (pageRelativeIndex >= 0 && (cellContent.IsAutoContentNavigator || cellContent is EmptyCellContent));

            // Only navigators lay before the position, so the new item goes at the end.
            if (cellContent.IsAutoContentNavigator)
            {
                // This is the place for the empty cell, so return everything
                return items.Count;
            }
            else
            {
                return items.IndexOf(cellContent) + 1;
            }
        }

        /// <summary>
        /// Changes only the shown page and not the items, so the next UpdatePages drops the
        /// preview.
        /// </summary>
        public void PreviewMoveItem(int fromIndex, int toIndex)
        {
            if (!_pages.Any())
            {
                return;
            }

            var currentPage = _pages[CurrentPage];
            // The cell taken out is the neighbour of fromIndex on the side of the move. E.g. from
            // 2 to 5 gives direction 1, which removes the cell at 3 and inserts it at 5.
            var direction = Math.Sign(toIndex - fromIndex);
            // Dropping on the trailing navigator removes the navigator. The page keeps its length
            // by pulling in the next page's first entry, or on the last page an empty cell or the
            // previous page's last real item.
            if (currentPage.Last() is AutoContentNavigatorCellContent && toIndex == currentPage.Count() - 1)
            {
                currentPage.Remove(currentPage.Last());

                if (CurrentPage + 1 < _pages.Count)
                {
                    currentPage.Add(_pages[CurrentPage + 1].First());
                }
                else
                {
                    if (currentPage[fromIndex] is EmptyCellContent)
                    {
                        currentPage.Add(EmptyCellContent.Instance);
                    }
                    else
                    {
                        currentPage.Insert(0, _pages[CurrentPage - 1].Last(x => !x.IsAutoContentNavigator));
                    }

                    // Here the cell at fromIndex itself is moved.
                    direction = 0;
                }
            }

            var movedCell = currentPage[fromIndex + direction];
            currentPage.RemoveAt(fromIndex + direction);
            currentPage.Insert(toIndex, movedCell);

            UpdateCells();
        }

        private void UpdatePages(bool allowRaiseTargetsAvailable = true)
        {
            // Update pages
            _pages.Clear();
            // Dropped so that the index page is rebuilt from the new pages when next shown.
            _indexPage = null;

            // Without items or cells no page is made, PageCount becomes 0 and UpdateCells fills
            // every cell with empty content.
            if (_items != null && _autoContentCellsOnGrid.Length != 0 && (_items.Any() || _optionalLastPageItem != null))
            {
                // The count leaves out the last-page item, which FillPage gets on its own.
                if (_items.Count() <= _autoContentCellsOnGrid.Length)
                {
                    // Just one page
                    var page = new AutoContentPage(_items);
                    page.FillPage(_autoContentCellsOnGrid.Length, _optionalLastPageItem);
                    _pages.Add(page);
                }
                else
                {
                    // E.g. 6 cells and 16 items gives 16 / 5 = 3.2, which is over 3, so an index
                    // page is used if more than 3 distinct keys exist. 15 items gives exactly 3
                    // and no index page.
                    var useIndexPage =
                        Source.Indexing.HasFlag(AutoContentIndexing.AddIndexPage) &&
                        _autoContentCellsOnGrid.Length > 5 &&
                        (double)_items.Count() / (_autoContentCellsOnGrid.Length - 1) > 3 &&
                        _items.Select(x => AutoContentIndexPage.GetItemKey(x, _cultureInfo)).Distinct().Count() > 3;

                    // Pages carry their own index navigator only when the grid has no cell for the
                    // ToIndexPage command.
                    var showManualIndexNavigationOnPages = useIndexPage && !_pageCommandsOnGrid.Contains(AutoContentPageDirection.ToIndexPage);
                    // A trailing More item is needed only when the grid has no ToNextPage cell.
                    var showManualForwardMoreOnPages = !_pageCommandsOnGrid.Contains(AutoContentPageDirection.ToNextPage) && (useIndexPage || (Source.IsAutomaticMoreEnabled && _autoContentCellsOnGrid.Length > 1));

                    // Always leave the last position for either the ToIndexPage or MoreButton, if lots of items available
                    var navigationOffset = showManualForwardMoreOnPages ? 1 : 0;
                    // E.g. 8 cells with a More item leave 7 slots for content per page.
                    var pageLength = _autoContentCellsOnGrid.Length - navigationOffset;

                    AutoContentPage previousPageInLoop = null;
                    string previousItemKey = null;
                    foreach (var item in _items)
                    {
                        var noEmptySpaceNextToNavigator = false;
                        if (useIndexPage)
                        {
                            var itemKey = AutoContentIndexPage.GetItemKey(item, _cultureInfo);
                            // The key is first compared with the null start value, so with an
                            // index page the first item also opens a category.
                            noEmptySpaceNextToNavigator = itemKey != previousItemKey;
                            previousItemKey = itemKey;
                        }

                        // A page closes when it is full or when a new index category starts. An
                        // added index navigator counts toward its length.
                        if ((previousPageInLoop == null || previousPageInLoop.Count() == pageLength || noEmptySpaceNextToNavigator))
                        {
                            // Start a new page or category
                            previousPageInLoop = new AutoContentPage();
                            _pages.Add(previousPageInLoop);

                            // If we are starting a new category, add a navigation item to the index page
                            if (noEmptySpaceNextToNavigator && showManualIndexNavigationOnPages)
                            {
                                // previousItemKey already holds the new item's key, so the
                                // navigator is labelled with the category it opens.
                                previousPageInLoop.Add(new AutoContentPageNavigatorCellContent(AutoContentPageDirection.ToIndexPage, previousItemKey));
                            }
                        }

                        previousPageInLoop.Add(item);
                    }

                    // Fill all pages to get them to the required length
                    foreach (var page in _pages)
                    {
                        var isLastPage = page == _pages.Last();
                        // FillPage brings each page up to pageLength; only the last page receives
                        // the optional last-page item.
                        page.FillPage(pageLength, isLastPage ? _optionalLastPageItem : null);
                        if (showManualForwardMoreOnPages)
                        {
                            // The flag lets the navigation item differ on the last page.
                            page.AddNavigationItem(isLastPage);
                        }
                    }
                }
            }

            NotifyOfPropertyChange("PageCount");
            UpdateCells(allowRaiseTargetsAvailable);
        }

        public void UpdateCells(bool allowRaiseTargetsAvailable = true)
        {
            if (_autoContentCellsOnGrid.Length == 0 || _pages == null)
            {
                return;
            }

            AutoContentPage currentPage;
            if (_isIndexDisplayed)
            {
                // Cached until the next UpdatePages, so repeated index visits reuse one page.
                currentPage = _indexPage ?? (_indexPage = new AutoContentIndexPage(_pages, _autoContentCellsOnGrid.Length, _cultureInfo));
            }
            else
            {
                // Wraps out-of-range numbers. Past the end goes to 0, and any negative number goes
                // to the last page, or 0 when there are no pages.
                if (_currentPage >= _pages.Count)
                {
                    CurrentPage = 0;
                }
                else if (_currentPage < 0)
                {
                    CurrentPage = _pages.Count == 0 ? 0 : _pages.Count - 1;
                }

                currentPage = _pages.Count == 0 ? null : _pages[_currentPage];
            }

            // With no page an empty list is enumerated. Where Current is null, as after the
            // content runs out, the cell gets EmptyCellContent.
            using (var contentEnumerator = (currentPage ?? new List<CellContentBase>()).GetEnumerator())
            {
                foreach (var cell in _autoContentCellsOnGrid)
                {
                    contentEnumerator.MoveNext();
                    AssignContent(cell.AutoContent, contentEnumerator.Current ?? EmptyCellContent.Instance);
                }
            }

            // Update grammar
            var grid = _grid?.GridSet?.GridViewer;
            // Grammar cells and targets are updated only when the viewer has a grid loaded.
            if (grid?.Grid != null)
            {
                if (Source.AllowUpdateVerbCells)
                {
                    GrammarHelper.UpdateGrammarCells(_grid, _autoContentCellsOnGrid, null, grid.CurrentWorkspacePlugIn);
                }
                // The targets event is raised only when this paginator's grid is the one shown.
                if (allowRaiseTargetsAvailable && grid.Grid == _grid)
                {
                    grid.RaiseTargetsAvailable(new AccessTypeEventArgs(null));
                }
            }
        }

        /// <summary>
        /// Sets the caption and image, then picks the execute commands by content kind. The casts
        /// expect auto-content view models in both slots.
        /// </summary>
        private void AssignContent(CellContentViewModel content, CellContentBase cellContent)
        {
            ((CellAutoContentCaptionAndImageContentViewModel)content.CaptionAndImageContent).AssignContent(cellContent);
            var commandsContent = (AutoContentCellCommandsContentViewModel)content.CommandsContent;

            if (cellContent is EmptyCellContent)
            {
                // Empty cells execute nothing.
                commandsContent.CommandsForExecute = new Command[0];
            }
            else if (cellContent is AutoContentNavigatorCellContent)
            {
                commandsContent.CommandsForExecute = ((AutoContentNavigatorCellContent)cellContent).GetCommands(Source.CellInfo.CellSubType);
            }
            else if (cellContent.IsAutoContentNavigator)
            {
                // Other navigator-flagged content takes its commands from the source.
                commandsContent.CommandsForExecute = Source.GetCommands(cellContent).ToList();
            }
            else
            {
                // Replace the activate command with the user commands of this content.
                if (Source.ShouldExecuteUserCommands)
                {
                    var commandsForExecute = commandsContent.CommandsForEdit.ToList();
                    // Single throws unless the edit commands hold exactly one activate command.
                    // That command is replaced in place, so [A, Activate, B] with user commands
                    // U1, U2 becomes [A, U1, U2, B].
                    var activateCommand = commandsForExecute.Single(x => x.CommandDefinition == ActivateAutoContentCommandDefinition.Instance);
                    var userCommands = Source.GetCommands(cellContent).ToList();
                    var commandIndex = commandsForExecute.IndexOf(activateCommand);
                    commandsForExecute.RemoveAt(commandIndex);
                    commandsForExecute.InsertRange(commandIndex, userCommands);
                    commandsContent.CommandsForExecute = commandsForExecute;
                }
                else
                {
                    // Without user-command execution, the source's commands replace the edit
                    // commands entirely.
                    commandsContent.CommandsForExecute = Source.GetCommands(cellContent).ToList();
                }
            }
        }
    }
}
