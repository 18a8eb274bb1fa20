/*
 * Builds a user's category in the grid set browser by reading the user's grid set archives through
 * a GridExplorerLoader. Each grid set goes either straight into this category or into a folder
 * category for its page. The loader is given GetGridSet and GetFolder as callbacks, and
 * EnsureLoaded starts a single synchronous load. Folder view models are cached per page index in
 * _folders, and GetFolderCategoryResultViewModel searches that cache. AddGridSetCategoryResult and
 * AddFolder are virtual, so subclasses can change where results and folders are placed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.Grids.Grid3.Modules.GridExplorer;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Explorer;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels
{
    public class UserCategoryResultViewModel : GridSetFolderCategoryResultViewModel
    {
        /// <summary>
        /// Factory that turns an open grid set into a result. It may return null, and then
        /// GetGridSet adds nothing for that item.
        /// </summary>
        private readonly CreateResultDelegate _createResultFunc;
        private readonly GridExplorerLoader<GridSetFolderCategoryResultViewModel> _loader;
        /// <summary>
        /// Folder view models keyed by explorer page index. Captions must be unique within one
        /// page, because GetFolder looks them up with SingleOrDefault, which throws on duplicates.
        /// </summary>
        private readonly Dictionary<int, List<GridSetFolderCategoryResultViewModel>> _folders;
        private bool _loaded;

        public override bool ShowCaption => true;

        public UserCategoryResultViewModel(GridSetArchiveCollection gridSetArchiveCollection, UserViewModel user, CategoryResultViewModelBase parent, CreateResultDelegate createResultFunc) : base(gridSetArchiveCollection, user, user.Name, user.UserImage, parent)
        {
            _createResultFunc = createResultFunc;
            _folders = new Dictionary<int, List<GridSetFolderCategoryResultViewModel>>();

            // GetGridSet and GetFolder are passed as callbacks, so the loader drives both result
            // creation and folder resolution.
            _loader = new GridExplorerLoader<GridSetFolderCategoryResultViewModel>(gridSetArchiveCollection, GetGridSet,
                GetFolder);
        }

        public void EnsureLoaded()
        {
            // The flag is set before Load runs, so a repeated or reentrant call never loads twice,
            // and a load that throws is not retried.
            if (_loaded) return;
            _loaded = true;

            _loader.Load(CancellationToken.None);
        }

        protected void GetGridSet(GridSetItem gridSetItem, string folderGroupName = null)
        {
            try
            {
                using (var gridSetArchive = UserGridSets.OpenGridSetArchive(gridSetItem.Name))

                using (var gridSet = new GridSetItemViewModel(gridSetArchive, true))
                {
                    var item = _createResultFunc(gridSet, User, this, folderGroupName);

                    if (item != null)
                    {
                        // A null group name means the result is placed by page: the loader's
                        // preferred page for the item is used, or this category when that is null.
                        // A grouped result always goes into this category's own Model.
                        if (folderGroupName == null)
                        {
                            ExplorerPage pageInfo;
                            var page = _loader.GetPreferredPage(gridSetItem, out pageInfo) ?? this;
                            AddGridSetCategoryResult(page.Model, item);
                        }
                        else
                        {
                            AddGridSetCategoryResult(Model, item);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure on one item is logged at info level and swallowed, so the remaining
                // grid sets still load.
                Logger.Instance.InfoFormat("Failed to load grid set item '{0}': {1}", gridSetItem.Name, e);
            }
        }

        protected virtual void AddGridSetCategoryResult(List<CategoryResultViewModelBase> model,
            CategoryResultViewModelBase resultToAdd)
        {
            model.Add(resultToAdd);
        }

        private GridSetFolderCategoryResultViewModel GetFolder(int pageIndex, ExplorerPage pageInfo, FolderItem folderItem)
        {
            // Items that sit outside any folder belong directly to this category.
            if (folderItem == null) return this;
            if (!_folders.ContainsKey(pageIndex))
                _folders.Add(pageIndex, new List<GridSetFolderCategoryResultViewModel>());

            // Example: folder "A" on page 0 and folder "A" on page 1 get separate view models, but
            // a second request for "A" on page 0 returns the first one.
            var folder = _folders[pageIndex].SingleOrDefault(f => f.Caption == folderItem.Name);

            if (folder == null)
            {
                folder = new GridSetFolderCategoryResultViewModel(UserGridSets, User, folderItem.Name, null, this);
                _folders[pageIndex].Add(folder);
                // AddFolder runs only when a folder is first created, never on later lookups.
                AddFolder(folder, folderItem);
            }


            return folder;
        }

        protected virtual void AddFolder(GridSetFolderCategoryResultViewModel folder,
            FolderItem folderItem)
        {
            Model.Add(folder);
        }

        public GridSetFolderCategoryResultViewModel GetFolderCategoryResultViewModel(string folderName)
        {
            // Searches every page. It returns null when nothing matches, but throws if the same
            // caption exists on more than one page.
            return _folders.Values.SelectMany(x => x.Where(y => y.Caption == folderName)).SingleOrDefault();
        }
    }
}
