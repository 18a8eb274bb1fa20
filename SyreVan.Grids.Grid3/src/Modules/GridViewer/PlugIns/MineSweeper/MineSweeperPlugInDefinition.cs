/*
 * Registers the minesweeper plug-in's count live cell, command handler and sea auto-content cell
 * with its sample-content factory. The live cell's view model receives the plug-in and the cell
 * model's caption and image, or null when there is no model. CreatePlugIn builds a new plug-in for
 * each grid viewer, and the plug-in set flags name the platforms it is offered on.
 */
using SyreVan.Grids.Grid3.Framework.Resources;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.AutoContentCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.LiveCells;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper;

public class MineSweeperPlugInDefinition : PlugInDefinitionBase<MineSweeperPlugIn>
{
    public MineSweeperPlugInDefinition()
    {
        RegisterLiveCell(MineCountLiveCellInfo.Instance, (plugIn, parameters) => new MineCountImageContentViewModel(plugIn, parameters.Model?.CaptionAndImage));
        CommandHandler = new MineSweeperCommandHandler(this);
        RegisterAutoContentCell(MineSweeperAutoContentInfo.Instance, MineSweeperAutoContentSource.CreateSampleContent);
    }
    
    public override string ID => "MineSweeper";
    
    public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
    {
        return new MineSweeperPlugIn(this, gridViewer);
    }
    
    public override EnabledPlugInSet AvailablePlugInSet => EnabledPlugInSet.Desktop | EnabledPlugInSet.IOS | EnabledPlugInSet.LorreRa;
}
