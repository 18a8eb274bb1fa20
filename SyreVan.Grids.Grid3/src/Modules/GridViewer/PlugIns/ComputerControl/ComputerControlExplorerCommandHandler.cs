/*
 * Binds three computer-control commands to their actions: setting the device volume, setting its
 * mute state, and running a program. Each handler reads its arguments from the command's
 * parameters through static getters on the matching command definition and passes them on
 * unchanged. All three run on the calling thread. The volume monitor is fetched from the global
 * service container on every call rather than held by the handler.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl.DeviceVolume;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Services;
using static SyreVan.Grids.Grid3.Modules.GridViewer.Commands.GridCommandHandlerBase;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl
{
    class ComputerControlExplorerCommandHandler : PlugInCommandHandlerBase<ComputerControlPlugInDefinition, ComputerControlPlugIn>
    {
        public ComputerControlExplorerCommandHandler(ComputerControlPlugInDefinition plugInDefinition)
            : base(plugInDefinition)
        {
            // The option and the specific value are read from the same parameter set and handed to
            // the monitor together in one call.
            AddCommandImplementation(DeviceVolumeCommandDefinition.Instance, InvokeOn.CallingThread, (c) => 
            {
                var deviceVolumeMonitor = ServiceContainer.GlobalInstance.GetServiceOrDefault<IDeviceVolumeMonitor>();
                deviceVolumeMonitor.SetDeviceVolume(SetValueOptionCommandDefinition.GetOption(c.Command.Parameters), SetValueOptionCommandDefinition.GetSpecificValue(c.Command.Parameters));
            });

            AddCommandImplementation(MuteDeviceVolumeCommandDefinition.Instance, InvokeOn.CallingThread, (c) => 
            {
                var deviceVolumeMonitor = ServiceContainer.GlobalInstance.GetServiceOrDefault<IDeviceVolumeMonitor>();
                deviceVolumeMonitor.SetDeviceMute(ToggleCommandDefinition.GetToggleActionType(c.Command.Parameters));
            });

            // The file name, arguments, switch-to flag and run type are each pulled from the
            // parameters and passed to a static method, so no plug-in instance is involved.
            AddCommandImplementation(RunCommandDefinition.Instance, InvokeOn.CallingThread, (c) => 
            {
                ComputerControlPlugIn.RunProgram(RunCommandDefinition.GetFileName(c.Command.Parameters), RunCommandDefinition.GetArguments(c.Command.Parameters), RunCommandDefinition.GetAllowSwitchTo(c.Command.Parameters), RunCommandDefinition.GetRunCommandType(c.Command.Parameters));
            });
        }
    }
}
