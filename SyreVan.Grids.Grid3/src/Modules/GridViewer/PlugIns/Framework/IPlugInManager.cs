/*
 * Looks up loaded plug-ins by generic type, by ID, or by the auto-content, live-cell or workspace
 * type each one serves.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

public interface IPlugInManager : IDisposable
{
    IEnumerable<IPlugIn> PlugIns { get; }
    T GetPlugIn<T>() where T : IPlugIn;
    IPlugIn GetPlugIn(string plugInId);
    IPlugIn GetPlugInForAutoContent(string autoContentType);
    IPlugIn GetPlugInForLiveCell(string liveCellType);
    /// <summary>
    /// Workspace lookups return the WorkspacePlugIn type directly.
    /// </summary>
    WorkspacePlugIn GetPlugInForWorkspace(string workspaceType);
}
