/*
 * Routes two commands to the grid explorer on the UI thread. One activates whatever explorer
 * target its parameters carry; the other looks up a grid set by name among the parent explorer's
 * pages and activates it.
 */
namespace SyreVan.Grids.Grid3.Modules.GridExplorer
{
    using System.Linq;
    using GridExplorer.ViewModels;
    using SyreVan.Grids.Storage.Grid3.Common;
    using SyreVan.Grids.Storage.PlugIns.Settings;
    using GridViewer.Commands;

    public class GridExplorerCommandHandler : GridCommandHandlerBase
    {
        private readonly GridExplorerViewModelBase _parent;

        public GridExplorerCommandHandler(GridExplorerViewModelBase parent)
        {
            _parent = parent;

            AddCommandImplementation(GridExplorerCommandDefinition.Instance, InvokeOn.UIThread, async c =>
            {
                var target = GridExplorerCommandDefinition.GetTarget(c.Command.Parameters);

                // ConfigureAwait(true) resumes on the captured context, keeping any continuation
                // on the UI thread.
                await target.OnActivated().ConfigureAwait(true);
            });

            AddCommandImplementation(ChangeGridSetCommandDefinition.Instance, InvokeOn.UIThread, async c =>
            {
                string gridSetName = ChangeGridSetCommandDefinition.GetGridSetName(c.Command.Parameters);
                // Items inside folders are searched too. The first display name matching under a
                // current-culture, case-insensitive comparison wins.
                var item = _parent.Pages.AllItemsIncludingFolderItems.OfType<GridSetItemViewModel>().FirstOrDefault(x => string.Equals(x.Model.DisplayName, gridSetName, System.StringComparison.CurrentCultureIgnoreCase));
                // An unknown grid set name makes the command do nothing.
                if (item == null)
                {
                    return;
                }

                await (item.OnActivated().ConfigureAwait(true));
            });
        }
    }
}
