/*
 * A grid viewer plug-in: it holds its definition and viewer, saves its state, supplies
 * auto-content sources by type, reacts to cell highlighting, and is told when all plug-ins have
 * loaded.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

public interface IPlugIn : IDisposable
{
    IPlugInDefinition Definition { get; }

    GridViewerPlugInState SaveState();

    IGridViewer GridViewer { get; }

    AutoContentSource GetAutoContentSource(string autoContentType);
    void OnCellHighlighted(Grids.Grid3.Modules.GridViewer.ViewModels.CellViewModelBase cellViewModel);

    void AllPlugInsLoaded(IPlugInManager plugInManager);

    bool CanUseSecondScreen { get; }
}
