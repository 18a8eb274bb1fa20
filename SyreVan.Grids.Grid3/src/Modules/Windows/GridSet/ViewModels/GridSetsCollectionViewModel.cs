/*
 * Browser tab that copies a selection of grid sets and folders into the user's explorer.
 * Submitting works only when the window is an add-grid-set window. Each loose copy result gets a
 * unique name derived from its caption and is imported. Each folder result is then recreated as a
 * new explorer folder with the same caption, and every grid set category inside it is wrapped in a
 * copy result, renamed uniquely and imported into that folder's page. The window closes once
 * everything has been imported.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Collections.Generic;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Language;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Util;
using SyreVan.Diagnostics;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class GridSetsCollectionViewModel : FormBrowserTabViewModelBase
    {
        private readonly GridExplorerViewModelBase _explorer;

        public override string Name
        {
            get { return StringTranslator.T("Copy grid set", "Add Grid Set Window"); }
        }

        public ObservableCollection<ViewModelBase> AdditionalDetails { get; }

        public GridSetsCollectionViewModel(BrowserWindowViewModelBase window, IEnumerable<SearchResultViewModelBase> items, GridExplorerViewModelBase explorer)
            :
            base(window)
        {
            _explorer = explorer;
            Items.AddRange(items);
        }
              
        private static IEnumerable<string> GetExistingGridSetNames()
        {
            return GridApp.UserGridSets.GetGridSets().Select(g => g.DisplayName);
        }

        protected override async Task OnSubmit(CancellationToken cancellationToken)
        {
            // Any other window type makes submit a no-op, with no status shown.
            if (!(Window is AddGridSetWindowViewModelBase t)) return;

            await Form.SubmitAsync(FormSubmitProgressStyle.None, async () =>
            {
                Form.SetStatusSubmitting(StringTranslator.T("Copying...", "Add Grid Set Window"));
                
                // Imports are awaited one at a time, so each new name is chosen after the previous
                // copy has been imported.
                foreach (var copyGridSetResultViewModel in Items.OfType<CopyGridSetResultViewModel>())
                {
                    //modify the new name to be unique
                    copyGridSetResultViewModel.NewName =
                        GridApp.UserGridSets.GetNewGridSetName(copyGridSetResultViewModel.Caption, true);

                    //add the gridset to the explorer
                    await t.Explorer.DoImportAsync(copyGridSetResultViewModel);
                }
                // Folders are handled only after all loose grid sets.
                foreach (var folderItem in Items.OfType<GridSetFolderCategoryResultViewModel>())
                {
                    var newCopyFolder = await _explorer.CreateFolder(folderItem.Caption);

                    foreach (var copyGridSetResultViewModel in folderItem.Model.OfType<GridSetCategoryResultViewModel>()
                                 .Select(x => new CopyGridSetResultViewModel(x)))
                    {
                        copyGridSetResultViewModel.NewName = GridApp.UserGridSets.GetNewGridSetName(copyGridSetResultViewModel.Caption, true);

                        await t.Explorer.DoImportAsync(copyGridSetResultViewModel, newCopyFolder.Page);
                    }
                }
                await t.RequestCloseWindow();
            });
        }
    }
}
