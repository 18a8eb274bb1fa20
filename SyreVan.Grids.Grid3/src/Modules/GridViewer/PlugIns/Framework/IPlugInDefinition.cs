/*
 * Describes a plug-in type and creates its instances: CreatePlugIn builds an IPlugIn for a grid
 * viewer from a GridViewerPlugInState, the same type IPlugIn.SaveState returns. It also exposes
 * explorer and viewer command handlers, availability checks, and the live, auto-content and
 * workspace cell types it contributes.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;

public interface IPlugInDefinition
{
    string ID { get; }
    IGridCommandHandler ExplorerCommandHandler { get; }
    IGridCommandHandler CommandHandler { get; }
    IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState);

    bool IsPlugInAvailable { get; }
    bool IsPluginAvailableOnPlatform(EnabledPlugInSet plugInSet);
    IEnumerable<ISpecialCellInfoDefinition> GetSpecialCellInfo(CellType cellType, string cellSubType);

    IEnumerable<LiveCell> LiveCellTypes { get; }
    IEnumerable<AutoContentCell> AutoContentCellTypes { get; }
    IEnumerable<WorkspaceCell> WorkspaceCellTypes { get; }
}
