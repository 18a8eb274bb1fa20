/*
 * Defines the Computer Control plug-in. Its constructor registers one auto-content cell and two
 * live cells, each with the factory that builds its content, and installs the command handlers.
 * CreatePlugIn then builds a plug-in instance for a grid viewer from this definition. The explorer
 * command handler is built first because the general command handler takes that same instance.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl.ViewModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ExplorerCommands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Storage.PlugIns.ComputerControl.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.ComputerControl.LiveCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;

public class ComputerControlPlugInDefinition : PlugInDefinitionBase<ComputerControlPlugIn>
{
    /// <summary>
    /// Flag combination: AvailablePlugInSet reports both the Desktop and the LorreRa sets.
    /// </summary>
    internal const EnabledPlugInSet _availablePlugInSet = EnabledPlugInSet.Desktop | EnabledPlugInSet.LorreRa;

    public ComputerControlPlugInDefinition()
    {
        RegisterAutoContentCell(WindowsAutoContentInfo.Instance, WindowsAutoContentSource.CreateSampleContent);
        RegisterLiveCell(CurrentKeyboardLanguageLiveCellInfo.Instance, CurrentKeyboardImageContentViewModel.Create);
        RegisterLiveCell(DeviceVolumeLiveCellInfo.Instance, DeviceVolumeImageContentViewModel.Create);

        var explorerCommandHandler = new ComputerControlExplorerCommandHandler(this);
        ExplorerCommandHandler = explorerCommandHandler;
        CommandHandler = new ComputerControlCommandHandler(this, explorerCommandHandler);
    }

    /// <summary>
    /// Identifier for core plugin
    /// </summary>
    public override string ID => @"ComputerControl";

    public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
    {
        // The cast requires the state to be a ComputerControlPlugInState; any other state type
        // throws InvalidCastException.
        return new ComputerControlPlugIn(this, gridViewer, (ComputerControlPlugInState)plugInState);
    }

    public override EnabledPlugInSet AvailablePlugInSet => _availablePlugInSet;
}
