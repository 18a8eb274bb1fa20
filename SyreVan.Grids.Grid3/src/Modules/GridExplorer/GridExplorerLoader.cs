/*
 * Walks a saved explorer layout of pages and folders, builds a caller page object for each folder,
 * and passes each grid set it lists to a callback. It then passes on any stored grid sets that the
 * layout never mentions. Each Load builds a working list of stored grid sets and removes every one
 * it reports, so each is reported at most once and the leftovers are the orphans. GetPreferredPage
 * relies on ExplorerFolderItem, which Load sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.Grids.Storage.Grid3.Explorer;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer
{
    public class GridExplorerLoader<T>
    {
        private readonly GridSetArchiveCollection _archiveCollection;
        private readonly Action<GridSetItem, string> _getGridSet;
        /// <summary>
        /// Builds the caller's page object from the top-level page index, that page and a folder on
        /// it; the folder is null when GetPreferredPage finds the grid set directly on the page.
        /// </summary>
        private readonly Func<int, ExplorerPage, FolderItem, T> _getPage;
        private readonly Action<List<T>> _onFoldersLoaded;
        private readonly Action _loaded;

        public FolderItem ExplorerFolderItem { get; set; }

        public GridExplorerLoader(GridSetArchiveCollection archiveCollection, Action<GridSetItem, string> getGridSet,
                                  Func<int, ExplorerPage, FolderItem, T> getPage, Action<List<T>> onFoldersLoaded = null, Action loaded = null)
        {
            _archiveCollection = archiveCollection;
            _getGridSet = getGridSet;
            _getPage = getPage;
            _onFoldersLoaded = onFoldersLoaded;
            _loaded = loaded;
        }

        public void Load(CancellationToken loaderCancellationToken)
        {
            // A null collection means the user's own grid sets, and only in that case are pending
            // Dropbox grid sets added to the candidates.
            GridSetArchiveCollection gridSetArchives = _archiveCollection ?? GridApp.UserGridSets;
            ExplorerFolderItem = gridSetArchives.GridSetsInfo.Read();

            List<T> loadedPages = new List<T>();

            List<GridSetItem> availableGridSets = gridSetArchives.GetGridSets().ToList();

            if (_archiveCollection == null)
                availableGridSets = availableGridSets.Concat(GridApp.DropboxManager.PendingGridSets.Select(d => new GridSetItem(d))).ToList();

            foreach (ExplorerPage page in ExplorerFolderItem.Pages)
            {
                for (int i = 0; i < page.Count; i++)
                {
                    // Cancellation throws OperationCanceledException, so neither _onFoldersLoaded
                    // nor _loaded runs for a cancelled load.
                    loaderCancellationToken.ThrowIfCancellationRequested();

                    // A folder yields a page object plus the grid sets on its first page; any
                    // other item is cast to GridSetItem, which throws InvalidCastException if it
                    // is neither.
                    FolderItem pageContainer = page[i] as FolderItem;
                    if (pageContainer != null)
                    {
                        loadedPages.Add(_getPage(ExplorerFolderItem.Pages.IndexOf(page), page, pageContainer));

                        foreach (GridSetItem gridSet in pageContainer.Pages[0])
                        {
                            loaderCancellationToken.ThrowIfCancellationRequested();
                            Load(availableGridSets, gridSet);
                        }
                    }
                    else
                        Load(availableGridSets, (GridSetItem)page[i]);
                }
            }

            _onFoldersLoaded?.Invoke(loadedPages);

            // load orphaned grids
            foreach (GridSetItem gridSet in availableGridSets.ToList())
            {
                // Iterates a copy because Load removes each matched entry from availableGridSets,
                // which would break enumeration of the live list.
                loaderCancellationToken.ThrowIfCancellationRequested();
                Load(availableGridSets, gridSet);
            }

            _loaded?.Invoke();
        }

        /// <summary>
        /// Passes the layout item, not the stored match, to _getGridSet, then removes the match so
        /// that a duplicate layout entry or the orphan pass cannot report it again; an entry with
        /// no stored grid set is skipped without notice.
        /// </summary>
        private void Load(List<GridSetItem> availableGridSets, GridSetItem item)
        {
            // attempt to find a matching grid set
            GridSetItem gridSet = availableGridSets.FirstOrDefault(g => g.Matches(item, StringComparison.CurrentCultureIgnoreCase));

            if (gridSet == null)
                return;

            _getGridSet(item, null);
            availableGridSets.Remove(gridSet);
        }

        public T GetPreferredPage(GridSetItem gridSet, out ExplorerPage preferredPageInfo)
        {
            if (ExplorerFolderItem != null)
                for (int i = 0; i < ExplorerFolderItem.Pages.Count; i++)
                {
                    ExplorerPage page = ExplorerFolderItem.Pages[i];
                    // A folder match is checked first, so a grid set listed both inside a folder
                    // and directly on the same page resolves to the folder.
                    FolderItem folder = page.OfType<FolderItem>().FirstOrDefault(f => f.Pages[0].ContainsMatch(gridSet));

                    if (folder != null || page.ContainsMatch(gridSet))
                    {
                        // Example: found inside a folder on page 2, the out value is the folder's
                        // first page and _getPage gets (2, page, folder); found directly on that
                        // page, it gets (2, page, null).
                        preferredPageInfo = folder == null ? page : folder.Pages[0];
                        return _getPage(i, page, folder);
                    }
                }

            preferredPageInfo = null;
            return default;
        }
    }
}
