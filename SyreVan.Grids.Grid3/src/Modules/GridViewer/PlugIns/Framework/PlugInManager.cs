/*
 * Creates one plug-in for each definition and indexes it so callers can find it by definition, by
 * ID, by type, or by the cell sub-type it serves. The constructor passes each created plug-in to
 * AddPlugIn. AddPlugIn registers the plug-in for disposal, checks its ID and uniqueness, then
 * fills the auto content, live cell and workspace maps. If anything fails, every plug-in added so
 * far is disposed and the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework
{
    public class PlugInManager : DisposableBase, IPlugInManager
    {
        private readonly Dictionary<IPlugInDefinition, IPlugIn> _plugInsByDefinition;
        private readonly Dictionary<string, IPlugIn> _plugInsByAutoContent;
        private readonly Dictionary<string, IPlugIn> _plugInsByLiveCell;
        private readonly Dictionary<string, WorkspacePlugIn> _plugInsByWorkspaceCell;

        public IEnumerable<IPlugIn> PlugIns => _plugInsByDefinition.Values;

        public T GetPlugIn<T>() where T : IPlugIn
        {
            // SingleOrDefault returns default when no plug-in is of type T and throws when two or
            // more are.
            return _plugInsByDefinition.Values.OfType<T>().SingleOrDefault();
        }

        public IPlugIn GetPlugIn(string plugInId)
        {
            // When no ID matches, this gives a default pair whose Value is null, so the result is
            // null; two matches throw.
            return _plugInsByDefinition.SingleOrDefault(d => d.Key.ID == plugInId).Value;
        }

        public IPlugIn GetPlugInForAutoContent(string autoContentType)
        {
            // The indexer throws KeyNotFoundException for a sub-type that no plug-in registered;
            // the same holds for the two lookups below.
            return _plugInsByAutoContent[autoContentType];
        }

        public IPlugIn GetPlugInForLiveCell(string liveCellType)
        {
            return _plugInsByLiveCell[liveCellType];
        }

        public WorkspacePlugIn GetPlugInForWorkspace(string workspaceCellType)
        {
            return _plugInsByWorkspaceCell[workspaceCellType];
        }

        public PlugInManager(GridViewer viewer, IEnumerable<IPlugInDefinition> plugInDefinitions, GridViewerState gridViewerState = null)
        {
            _plugInsByDefinition = new Dictionary<IPlugInDefinition, IPlugIn>();
            _plugInsByAutoContent = new Dictionary<string, IPlugIn>();
            _plugInsByLiveCell = new Dictionary<string, IPlugIn>();
            _plugInsByWorkspaceCell = new Dictionary<string, WorkspacePlugIn>();

            try
            {
                foreach (var definition in plugInDefinitions)
                {
                    // Saved state is matched by plug-in ID; with no viewer state or no matching
                    // entry, null is passed to CreatePlugIn.
                    var plugInState = gridViewerState?.PlugInStates
                        .FirstOrDefault(p => p.PlugInId == definition.ID)?.GridViewerPlugInState;

                    var plugIn = definition.CreatePlugIn(viewer, plugInState);

                    AddPlugIn(plugIn);
                }
            }
            catch
            {
                // Disposes the plug-ins already added, including one that failed validation,
                // before the exception propagates to the caller.
                Dispose();

                throw;
            }
        }

        private void AddPlugIn(IPlugIn plugIn)
        {
            if (plugIn == null)
                return;

            // Registered for disposal before any check, so a plug-in rejected below is still
            // disposed by the constructor's catch.
            AddDisposable(plugIn);

            // Example: the ID "Grid3" is rejected because '3' is not a letter.
            if (plugIn.Definition.ID.Cast<char>().Any(c => !char.IsLetter(c)))
                throw new ArgumentException("A plugIn ID must only contain letters.");

            // Rejects both a second use of the same definition instance and a different definition
            // that reuses an ID.
            if (_plugInsByDefinition.ContainsKey(plugIn.Definition) || _plugInsByDefinition.Values.Any(p => p.Definition.ID == plugIn.Definition.ID))
                throw new ArgumentException($"A plugIn with the ID '{plugIn.Definition.ID}' has already been added.");

            _plugInsByDefinition.Add(plugIn.Definition, plugIn);

            foreach (var autoContentCellType in plugIn.Definition.AutoContentCellTypes.Select(a => a.Info.CellSubType))
            {
                // Auto content and live cell sub-types must be unique across all plug-ins; a clash
                // throws and aborts construction.
                if (_plugInsByAutoContent.ContainsKey(autoContentCellType))
                    throw new InvalidOperationException("An auto content type with this ID has already been added.");

                _plugInsByAutoContent.Add(autoContentCellType, plugIn);
            }
            foreach (var liveCellType in plugIn.Definition.LiveCellTypes.Select(c => c.Info.CellSubType))
            {
                if (_plugInsByLiveCell.ContainsKey(liveCellType))
                    throw new InvalidOperationException("A live cell type with this ID has already been added.");

                _plugInsByLiveCell.Add(liveCellType, plugIn);
            }

            var workspacePlugIn = plugIn as WorkspacePlugIn;

            if (workspacePlugIn != null)
            {
                // A workspace plug-in can be found by its own ID as well as by its sub-types; for
                // a sub-type already mapped, the earlier plug-in keeps it and no error is raised.
                _plugInsByWorkspaceCell.Add(plugIn.Definition.ID, workspacePlugIn);
                foreach (var workspaceCellType in plugIn.Definition.WorkspaceCellTypes.Select(x => x.Info.CellSubType))
                {
                    if (!_plugInsByWorkspaceCell.ContainsKey(workspaceCellType))
                        _plugInsByWorkspaceCell.Add(workspaceCellType, workspacePlugIn);
                }
            }
        }
    }
}
