/*
 * Definition for the Settings plug-in. It registers the power, battery percentage and brightness
 * live cells, and wires one explorer command handler into both the explorer and viewer command
 * tables. It also creates SettingsPlugIn instances with their saved state.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Settings.LiveCells;
using SyreVan.Grids.Storage.PlugIns.Settings;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings;

public class SettingsPlugInDefinition : PlugInDefinitionBase<SettingsPlugIn>
{
    public override string ID => "Settings";

    public SettingsPlugInDefinition()
    {
        RegisterLiveCell(PowerLiveCellInfo.Instance, (_, parameters) => new PowerImageContentViewModel(parameters.Model?.CaptionAndImage));
        RegisterLiveCell(BatteryPercentageLiveCellInfo.Instance, (_, parameters) => new BatteryPercentageContentViewModel(parameters.Model?.CaptionAndImage));
        RegisterLiveCell(ScreenBrightnessLiveCellInfo.Instance, (_, parameters) => new BrightnessImageContentViewModel(parameters.Model?.CaptionAndImage));

        // The same explorer handler instance is passed to the viewer handler, which copies its
        // commands.
        var explorerCommandHandler = new SettingsExplorerCommandHandler(this);
        ExplorerCommandHandler = explorerCommandHandler;
        CommandHandler = new SettingsPlugInCommandHandler(this, explorerCommandHandler);
    }

    public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState? plugInState) => 
        new SettingsPlugIn(this, gridViewer, (SettingsPlugInState?)plugInState);
}
