/*
 * Lays out a user's category without folder entries. Every grid set inside a folder is loaded
 * straight into this category, tagged with the folder name as its group, and ungrouped results are
 * kept ahead of grouped ones.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridExplorer;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Explorer;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels
{
    public class UserGroupedCategoryResultViewModel : UserCategoryResultViewModel
    {
        public UserGroupedCategoryResultViewModel(GridSetArchiveCollection gridSetArchiveCollection, UserViewModel user, 
            CategoryResultViewModelBase parent, CreateResultDelegate createResultFunc
        ) : base(gridSetArchiveCollection, user, parent, createResultFunc)
        {
        }

        protected override void AddFolder(GridSetFolderCategoryResultViewModel folder,
            FolderItem folderItem)
        {
            // Each grid set on all of the folder's pages is loaded at once, with the folder name
            // as its group. Items that are not grid sets are skipped.
            foreach (var item in folderItem.Pages.SelectMany(x => x.OfType<GridSetItem>()))
            {
                GetGridSet(item, folderItem.Name);
            }
        }

        protected override void AddGridSetCategoryResult(List<CategoryResultViewModelBase> model,
            CategoryResultViewModelBase resultToAdd)
        {
            if (string.IsNullOrWhiteSpace(resultToAdd.GroupName))
            {
                // Ungrouped results are inserted just after the last ungrouped entry. Example:
                // [u1, g1, g2] plus u2 gives [u1, u2, g1, g2]. With no ungrouped entry, IndexOf
                // gets null and returns -1, so ++index inserts at 0.
                var index = model.IndexOf(model.Where(x => string.IsNullOrWhiteSpace(x.GroupName))
                    .LastOrDefault());

                model.Insert(++index, resultToAdd);
            }
            else
            {
                model.Add(resultToAdd);
            }
        }
    }
}
