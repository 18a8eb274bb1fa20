/*
 * A top-level explorer page: a folder page that is always open, sits at row offset 0 and owns next
 * and previous page buttons, both hidden until the collection refreshes them.
 */
namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
    using Common;
    using ComponentModel;
    using Grids.Input.Targets;
    using Grids.Storage.Services.Telemetry;
    using Symbols;
    using System.Collections.Specialized;
    using Grids.Storage;

    public class GridExplorerGridPageViewModel : FolderPageViewModel
    {
        public GridExplorerGridPageViewModel(GridExplorerViewModelBase explorer)
            : base(null, null)
        {
            ExplorerViewModel = explorer;
            // The buttons step by +1 and -1 pages and are passed through AddDisposable together
            // with this page.
            NextPageButton = AddDisposable(new ChangePageButtonViewModel(explorer, new LibrarySymbol("[GRID3X]chevron_1_next.wmf"), 1, new GridCoordinates(5, 0, 1, 3)) { IsVisible = false });
            PreviousPageButton = AddDisposable(new ChangePageButtonViewModel(explorer, new LibrarySymbol("[GRID3X]chevron_1_previous.wmf"), -1, new GridCoordinates(0, 0, 1, 3)) { IsVisible = false });

            IsOpen = true;
        }

        public GridExplorerViewModelBase ExplorerViewModel { get; }

        public ChangePageButtonViewModel NextPageButton { get; }

        public ChangePageButtonViewModel PreviousPageButton { get; }

        public override int RowOffset => 0;

        protected override void SetIsEditable(GridExplorerTargetViewModel child, FolderPageViewModel activeEditingPage)
        {
            if (child is FolderItemViewModel folderItem)
            {
                // A folder tile is editable when this page or the folder's own page is the editing
                // page. The editing page is passed on so the folder's items are updated too.
                folderItem.IsEditable = activeEditingPage == this || activeEditingPage == folderItem.Page;
                folderItem.Page.SetActiveEditingPage(activeEditingPage);
            }
            else
            {
                base.SetIsEditable(child, activeEditingPage);
            }
        }

        protected override void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            base.OnItemsCollectionChanged(sender, args);
            // Item changes on this page are also reported to the explorer, matching what the
            // collection does for page changes.
            ExplorerViewModel.OnPagesOrItemsChanged();
        }
    }
}
