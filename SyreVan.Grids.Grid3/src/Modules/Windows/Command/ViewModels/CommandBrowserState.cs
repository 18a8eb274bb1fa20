/*
 * Keeps the command browser's list of thumbnails for commands and plug-in cell types, together
 * with the last chosen category and search text, across uses of one instance. GetCommands runs its
 * check synchronously on the UI thread. It builds the list on first use, and rebuilds it when the
 * grid set's ShowSymbols setting differs from the value used for the last build. A first build
 * creates every entry. A later rebuild keeps the existing entries and replaces only the workspace
 * cell thumbnails. The stored list is always sorted by category order and then by sort order, and
 * every thumbnail made here is registered with AddDisposable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.ComponentModel;
using SyreVan.Drawing;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels
{
    public class CommandBrowserState : DisposableBase
    {
        private readonly object _getCommandsLock;
        /// <summary>
        /// Null until the first build. GetCommands treats null as "nothing built yet", and
        /// CreateCommands uses it to choose between a full build and the partial refresh.
        /// </summary>
        private List<CommandDefinitionThumbnailViewModel>? _commands;

        public string? CategoryId { get; set; }

        public string? SearchText { get; set; }

        /// <summary>
        /// The symbol setting that was in effect when the list was last built; it is compared with
        /// the current setting to decide whether to rebuild. When no grid set is loaded, the
        /// current setting counts as true.
        /// </summary>
        public bool ShowSymbols { get; private set; }

        public CommandBrowserState()
        {
            _getCommandsLock = new object();
        }

        public List<CommandDefinitionThumbnailViewModel> GetCommands(CommandEditingContext context, ICommandDefinitionProvider commandDefinitionProvider, CancellationToken token)
        {
            // The check and the build run on the UI thread, and the caller waits for them because
            // of synchronous: true. The priority is set one step below Background.
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
            {
                var showSymbols = GridApp.CurrentGridSet == null || GridApp.CurrentGridSet.Settings.ShowSymbols;
                if (_commands == null || ShowSymbols != showSymbols)
                {
                    CreateCommands(context, commandDefinitionProvider);
                    ShowSymbols = showSymbols;
                }
            }, synchronous: true, priority: InvokePriority.Background - 1);
            // Returns the cached list itself rather than a copy, or a fresh empty list if no build
            // has stored one.
            return _commands ?? new();
        }

        private void CreateCommands(CommandEditingContext context, ICommandDefinitionProvider commandDefinitionProvider)
        {
            var commands = _commands ?? new();
            var flowDirection = ServiceContainer.GlobalInstance.GetService<ILocaleService>().GetFlowDirection(context.Locale.Name);

            // This query is lazy, so plug-in availability is read again each time a branch below
            // enumerates it.
            var plugIns = GridApp.PlugInDefinitions.Where(p => p.IsPlugInAvailable);

            if (_commands == null) // Don't add plug-in cell types if GetCommands() was called before (reduces performance because we might not need names in certain languages and they'll be re-created anyway)
            {
                if (context.GridEditor != null)
                {
                    foreach (var plugin in plugIns)
                    {
                        // Joins each plug-in's workspace, live and auto-content cell types into
                        // one sequence and keeps only those flagged for display. This step needs
                        // an editor because each thumbnail takes the editor's grid set.
                        foreach (var cell in plugin.WorkspaceCellTypes.Cast<ISpecialCellInfo>().Concat(plugin.LiveCellTypes).Concat(plugin.AutoContentCellTypes).Where(s => s.Info.IsDisplayedInBrowser))
                        {
                            commands.Add(AddDisposable(new CommandDefinitionThumbnailViewModel(cell, context.GridEditor.GridSet, flowDirection)));
                        }
                    }
                }
                // Provider commands follow the plug-in cells. The clone step after the existing
                // comment calls ToList before AddRange because it reads the same list it appends
                // to.
                commands.AddRange(commandDefinitionProvider.AvailableCommandDefinitions.Where(x => x.IsDisplayedInBrowser).Select(c => AddDisposable(new CommandDefinitionThumbnailViewModel(c, context.Locale.Name, flowDirection))));
                // Adding a clone of each command instead of the original so that we don't affect the desired order of other categories
                commands.AddRange(commands.Where(c => c.Value is CommandDefinition && ((CommandDefinition)c.Value).ReallyUsefulSortOrder.HasValue).Select(c => AddDisposable(c.Clone(CommandCategories.ReallyUseful, ((CommandDefinition)c.Value).ReallyUsefulSortOrder!.Value))).ToList());
            }
            else
            {
                // On a rebuild, the workspace cell entries are disposed before they are removed.
                // The ToList snapshot lets them be disposed without enumerating a list that is
                // about to change.
                foreach (var removed in commands.Where(c => c.Value is WorkspaceCell).ToList())
                {
                    ((System.IDisposable)removed).Dispose();
                }
                commands.RemoveAll(c => c.Value is WorkspaceCell);
                if (context.GridEditor != null)
                {
                    // Only workspace cell types are re-created here. Live cell, auto-content,
                    // command and ReallyUseful clone entries from the first build stay in the
                    // list.
                    var workspaceCells = plugIns.SelectMany(plugIn => plugIn.WorkspaceCellTypes);
                    commands.AddRange(workspaceCells.Select(cellType => AddDisposable(new CommandDefinitionThumbnailViewModel(cellType, context.GridEditor.GridSet, flowDirection))));
                }
            }

            // OrderBy is stable, so entries with equal keys keep their insertion order. For
            // example, entries with CategorySortOrder 1 and SortOrder values 3 and 2 end up with
            // the SortOrder 2 entry first.
            _commands = commands.OrderBy(c => c.CategorySortOrder).ThenBy(c => c.SortOrder).ToList();
        }

        /// <summary>
        /// Clears only the remembered navigation; the cached thumbnails and the ShowSymbols value
        /// are kept.
        /// </summary>
        public void Reset()
        {
            CategoryId = null;
            SearchText = null;
        }
    }
}
