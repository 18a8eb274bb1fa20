/*
 * Keeps the explorer's ordered list of top-level grid pages, the page on show and at most one open
 * folder, and reports changes back to the owning explorer. CurrentPage and SetActiveFolder move
 * button visibility, highlights and open state between pages. RefreshCurrentPage then recomputes
 * the paging buttons and decides which page is editable. AddItem looks for a page with room,
 * starting at a preferred page and wrapping around, and creates a page when none has room; CleanUp
 * later drops empty pages. Collecting items and creating pages both run through the UI dispatcher.
 */
namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
    using SyreVan.Grids.Input.Targets;
    using SyreVan.Grids.Storage.Grid3.Explorer;
    using SyreVan.Services;
    using SyreVan.Symbols;
    using SyreVan.Grids.Storage.Services.Telemetry;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using SyreVan.Threading;
    using GridExplorer;
    using System.Collections.ObjectModel;

    public class GridExplorerGridPageCollection : ObservableCollection<GridExplorerGridPageViewModel>, IDisposable
    {
        private readonly GridExplorerViewModelBase _parent;
        private GridExplorerGridPageViewModel _currentPage;

        public GridExplorerGridPageCollection(GridExplorerViewModelBase parent)
        {
            _parent = parent;
            // Seeding one page lets the CurrentPage getter fall back to this[0] before any page
            // has been chosen.
            Add(new GridExplorerGridPageViewModel(_parent));
        }

        /// <summary>
        /// When a folder is open, its page is the active one; otherwise the current top-level page
        /// is.
        /// </summary>
        public FolderPageViewModel ActivePage => ActiveFolder != null ? ActiveFolder.Page : CurrentPage;

        public GridExplorerGridPageViewModel CurrentPage
        {
            get
            {

                // A page that was never set, or has since been removed, falls back to the first
                // page.
                if (!Contains(_currentPage))
                {
                    _currentPage = this[0];
                }
                    
                return _currentPage;
            }
            set
            {
                // Assigning the same page or null is ignored, so no buttons, telemetry or change
                // events fire.
                if (_currentPage == value) return;
                if (value == null) return;

                if (_currentPage != null)
                {
                    // Only the outgoing page's buttons are hidden here; RefreshCurrentPage below
                    // recomputes them for the incoming page.
                    _currentPage.PreviousPageButton.IsVisible = _currentPage.NextPageButton.IsVisible = false;
                }

                _currentPage = value;

                RefreshCurrentPage();
                // Impressions are counted for whatever is now on show, which is the open folder's
                // page if one is open.
                CaptureSymbolImpressions(ActivePage);

                if (_currentPage != null)
                {
                    _currentPage.NextPageButton.HighlightViewModel.RemoveAllHighlights();
                    _currentPage.PreviousPageButton.HighlightViewModel.RemoveAllHighlights();
                }

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CurrentPage)));
            }
        }

        public async Task SetCurrentPage(GridExplorerGridPageViewModel value, bool animated = false)
        {
            if (_currentPage == value) return;

            // Moving to any page other than the open folder's closes the folder first, so
            // ActivePage follows the new page.
            if (ActiveFolder != null && ActiveFolder.Page != value)
            {
                await SetActiveFolder(null);
            }

            CurrentPage = value;

            // The parent callback fires only when the page actually changed, because the early
            // return above skips it otherwise.
            _parent.OnCurrentPageIndexChanged?.Invoke(animated);
        }

        public void SetCurrentPageFromIndex(int index, bool animated)
        {
            // Unlike SetCurrentPage, this neither closes an open folder nor skips an unchanged
            // page, so the callback always fires. An index outside 0..Count-1 throws from the
            // indexer.
            CurrentPage = this[index];
            _parent.OnCurrentPageIndexChanged?.Invoke(animated);
        }

        public int CurrentPageIndex => CurrentPage != null ? IndexOf(CurrentPage) : -1;

        public FolderItemViewModel ActiveFolder { get; private set; }

        public async Task SetActiveFolder(FolderItemViewModel value)
        {
            if (ActiveFolder == value) return;

            var oldFolder = ActiveFolder;

            // ActiveFolder is set before the visuals change, so RefreshCurrentPage below sees the
            // new folder's page as ActivePage.
            ActiveFolder = value;

            if (value != null)
            {
                // The tile of the opened folder is hidden from the grid while its page is open
                // with a close button.
                value.IsVisible = false;
                value.CloseFolderButton.IsVisible = true;
                value.Page.IsOpen = true;

                CaptureSymbolImpressions(value.Page);
            }

            if (oldFolder != null)
            {
                // Closing a folder clears highlights on the folder and its contents, drops text
                // focus and shows the tile again.
                foreach (var item in oldFolder.Page.Items)
                {
                    item.HighlightViewModel.RemoveAllHighlights();
                }

                oldFolder.HighlightViewModel.RemoveAllHighlights();
                oldFolder.CloseFolderButton.IsVisible = false;
                oldFolder.IsTextBoxFocused = false;
                oldFolder.Page.IsOpen = false;
                oldFolder.IsVisible = true;
            }

            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ActiveFolder)));
            RefreshCurrentPage();

            // With no handler attached, the null-conditional yields null and a completed task is
            // awaited instead.
            await (_parent.OnActiveFolderChanged?.Invoke() ?? Task.CompletedTask);
        }

        /// <summary>
        /// Folder contents come first, then every top-level item including the folders; a page with
        /// folder F (holding A and B) and item C gives A, B, F, C.
        /// </summary>
        public List<GridExplorerItemTargetViewModel> AllItemsIncludingFolderItems => AllItems.OfType<FolderItemViewModel>().SelectMany(folder => folder.Page.Items).Concat(AllItems).ToList();

        public IEnumerable<GridExplorerItemTargetViewModel> AllItems
        {
            get
            {
                var w = ServiceContainer.GlobalInstance.GetService<IDispatcher>();

                IEnumerable<GridExplorerItemTargetViewModel> result = null;

                w.InvokeOnUIThread(() => result = this.SelectMany(page => page.Items).ToList());

                return result;
            }
        }

        public FolderPageViewModel GetContainingPage(GridExplorerItemTargetViewModel item)
        {
            var pages = this.ToList();

            // Folder pages are searched before top-level pages. SingleOrDefault returns null when
            // no page holds the item and throws if more than one does.
            return (from page in pages.SelectMany(page => page.Items.OfType<FolderItemViewModel>().Select(f => f.Page)).ToList().Concat(pages)
                    where page.Items.Contains(item)
                    select page).SingleOrDefault();
        }

        public FolderPageViewModel AddItem(GridExplorerItemTargetViewModel item, FolderPageViewModel preferedPage, ExplorerPage preferedPageInfo = null)
        {
            var preferedPages = new List<FolderPageViewModel>();

            var originalPreferedPage = preferedPage;

            // If the preferred page is the open folder's page, only a GridSetItemViewModel may go
            // into that folder. The page holding the folder becomes the next choice.
            if (preferedPage != null)
            {
                if (_parent.Pages.ActiveFolder != null && preferedPage == _parent.Pages.ActiveFolder.Page)
                {
                    if (item is GridSetItemViewModel)
                    {
                        preferedPages.Add(preferedPage);
                    }

                    preferedPage = this.SingleOrDefault(p => p.Items.OfType<FolderItemViewModel>().Select(f => f.Page).Contains(preferedPage));
                }
            }

            if (preferedPage == null)
            {
                preferedPage = this.First();
            }

            preferedPages.Add(preferedPage);

            // Candidates continue after the preferred page and wrap to the start: with four pages
            // and the preference at index 2, the order is 2, 3, 0, 1. A folder page is not in this
            // list, so IndexOf gives -1 and all pages follow from index 0.
            var preferedPageIndex = IndexOf(preferedPage as GridExplorerGridPageViewModel);

            for (var i = (preferedPageIndex + 1); i < Count; i++)
            {
                preferedPages.Add(this[i]);
            }

            for (var i = 0; i < preferedPageIndex; i++)
            {
                preferedPages.Add(this[i]);
            }

            FolderPageViewModel page = null;
            
            var w = ServiceContainer.GlobalInstance.GetService<IDispatcher>();

                w.InvokeOnUIThread(() =>
                {
                    // The first candidate with fewer than FolderItem.MaxItems items, not counting
                    // this item, is chosen, so an item can stay on a page that is otherwise full.
                    // If none has room, a new page is appended.
                    page = preferedPages.FirstOrDefault(p => p.Items.Count(i => i != item) < FolderItem.MaxItems) ?? Add();

                    // On the original preferred page with layout info, the index counts entries
                    // listed before this item that are already on the page. With info X, Y, Z, the
                    // item matching Z and only Y present, the index is 1. Otherwise the item goes
                    // at the end.
                    var index = (page == originalPreferedPage && preferedPageInfo != null ? preferedPageInfo.TakeWhile(m => !m.Matches(item.ExplorerItem, StringComparison.CurrentCultureIgnoreCase)).Select(m => page.Items.FirstOrDefault(i => i.ExplorerItem.Matches(m, StringComparison.CurrentCultureIgnoreCase))).Where(i => i != null).Count() : page.Items.Count);

                    if (page.Items.Contains(item))
                    {
                        var oldIndex = page.Items.IndexOf(item);
                        // An item already on the page is moved instead of inserted. The index is
                        // clamped because the end position, Count, lies one past the last slot.
                        index = Math.Min(index, page.Items.Count - 1);

                        if (oldIndex != index)
                        {
                            page.Items.Move(oldIndex, index);
                        }
                    }
                    else
                    {
                        page.Items.Insert(index, item);
                    }
                });
            return page;
        }

        /// <summary>
        /// A new last page can change whether the next button shows, hence the refresh.
        /// </summary>
        public GridExplorerGridPageViewModel Add()
        {
            GridExplorerGridPageViewModel newPage = null;

            var w = ServiceContainer.GlobalInstance.GetService<IDispatcher>();

                
                w.InvokeOnUIThread(() =>
                {
                    newPage = new GridExplorerGridPageViewModel(_parent);

                    Add(newPage);

                    RefreshCurrentPage();
                });

            return newPage;
        }

        public void CleanUp()
        {
            if (_parent.IsEditing)
            {
                // In edit mode one trailing empty page is kept. With pages A, B (empty) and C
                // (empty), the reversed run is C, B and only C is removed. If no trailing page is
                // empty, one is added.
                var emptyPages = this.Reverse().TakeWhile(p => p.Items.Count == 0).ToList();
                for (var i = 0; i < emptyPages.Count - 1; i++)
                {
                    SafeRemove(emptyPages[i]);
                }
                if (emptyPages.Count == 0)
                {
                    Add();
                }
            }
            else
            {
                // Outside edit mode every empty page goes, walking a reversed copy so removals
                // don't disturb the loop.
                foreach (var page in this.Reverse().ToList())
                {
                    if (page.Items.Count == 0)
                    {
                        SafeRemove(page);
                    }
                }
            }

            RefreshCurrentPage();
        }

        private void SafeRemove(GridExplorerGridPageViewModel page)
        {
            // The last remaining page is never removed, which keeps this[0] valid for the
            // CurrentPage getter.
            if (Count <= 1) return;

            if (CurrentPage == page)
            {
                // Removing the page on show first moves to its left neighbour, or to its right one
                // when it is the first page.
                SetCurrentPage(CurrentPageIndex > 0 ? this[CurrentPageIndex - 1] : this[CurrentPageIndex + 1], false).GetAwaiter();
            }

            Remove(page);

            page.Dispose();
        }

        /// <summary>
        /// Each structural change to the page list raises the parent's page-index callback with
        /// animation off.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _parent.OnCurrentPageIndexChanged?.Invoke(false);
        }

        protected override void InsertItem(int index, GridExplorerGridPageViewModel item)
        {
            base.InsertItem(index, item);
            _parent.OnCurrentPageIndexChanged?.Invoke(false);
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            base.MoveItem(oldIndex, newIndex);
            _parent.OnCurrentPageIndexChanged?.Invoke(false);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _parent.OnCurrentPageIndexChanged?.Invoke(false);
        }

        protected override void SetItem(int index, GridExplorerGridPageViewModel item)
        {
            base.SetItem(index, item);
            _parent.OnCurrentPageIndexChanged?.Invoke(false);
        }

        /// <summary>
        /// Each page is disposed, but the pages stay in the collection.
        /// </summary>
        public void Dispose()
        {
            foreach (var page in this)
            {
                page.Dispose();
            }
        }

        private void RefreshCurrentPage()
        {
            // Both results are stored before they are combined, so neither refresh is skipped by
            // short-circuiting. Access targets are rebuilt only when a visibility actually
            // changed.
            var previousChanged = CurrentPage.PreviousPageButton.RefreshVisibility();
            var nextChanged = CurrentPage.NextPageButton.RefreshVisibility();

            if (previousChanged || nextChanged)
            {
                _parent.RefreshAccessTargets(false);
            }

            // An editing page is passed down only in edit mode, and then it is the open folder's
            // page if a folder is open.
            CurrentPage.SetActiveEditingPage(_parent.IsEditing ? ActivePage : null);
        }

        public void CaptureSymbolImpressions(FolderPageViewModel page)
        {
            // Collects the distinct lower-cased library keys of library-symbol thumbnails on the
            // page's grid-set items for telemetry.
            var impressions = page.Items.OfType<GridSetItemViewModel>().Select(i => i.Thumbnail).OfType<LibrarySymbol>().Select(t => t.SymbolReference.LibraryKey.ToLower()).Distinct();

            var telemetryService = ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>();

            telemetryService.AggregateSymbolLibraryImpressions(impressions);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
                // Page-list changes are also reported to the explorer as a general pages-or-items
                // change.
                _parent.OnPagesOrItemsChanged();
        }
    }
}
