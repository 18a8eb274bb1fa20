/*
 * Routes each computer-session command to its action and fixes the thread it runs on.
 * Session-level actions (exit, shut down, restart, log off, stand by) and the update check run on
 * the calling thread. Screen, menu, print, second-screen and user-switch actions run on the UI
 * thread. Some handlers go to global services and pass the active grid set. Others call into the
 * plug-in instance, which the base class supplies along with the command context and parameters.
 */
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.ComputerSession;
using SyreVan.Grids.Storage.PlugIns.ComputerSession.CommandDefinitions;
using SyreVan.Grids.Storage.Services;
using SyreVan.Logging;
using SyreVan.Services;
using SyreVan.Translation;
using System;
using SyreVan.Symbols;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerSession
{
    internal class ComputerSessionCommandHandler : PlugInCommandHandlerBase<ComputerSessionPlugInDefinition, ComputerSessionPlugIn>
    {
        public ComputerSessionCommandHandler(ComputerSessionPlugInDefinition plugInDefinition)
            : base(plugInDefinition)
        {
            // The five session handlers resolve a fresh IComputerSessionManager on every
            // invocation. When the context has no grid viewer, the null-conditional passes a null
            // grid set to the manager.
            AddCommandImplementation(ExitCommandDefinition.Instance, InvokeOn.CallingThread,
                c => ServiceProvider.CreateService<IComputerSessionManager>().Exit(c.GridViewer?.GridSet));
            AddCommandImplementation(ShutDownCommandDefinition.Instance, InvokeOn.CallingThread,
                c => ServiceProvider.CreateService<IComputerSessionManager>().ShutDown(c.GridViewer?.GridSet));
            AddCommandImplementation(RestartCommandDefinition.Instance, InvokeOn.CallingThread,
                c => ServiceProvider.CreateService<IComputerSessionManager>().Restart(c.GridViewer?.GridSet));
            AddCommandImplementation(LogOffCommandDefinition.Instance, InvokeOn.CallingThread,
                c => ServiceProvider.CreateService<IComputerSessionManager>().LogOff(c.GridViewer?.GridSet));
            AddCommandImplementation(StandByCommandDefinition.Instance, InvokeOn.CallingThread,
                c => ServiceProvider.CreateService<IComputerSessionManager>().StandBy(c.GridViewer?.GridSet));
            // Screen-off needs no plug-in state, only the IPowerMonitor from the global container.
            AddCommandImplementation(ScreenOffCommandDefinition.Instance, InvokeOn.UIThread,
                c =>
                    ServiceContainer.GlobalInstance.GetService<IPowerMonitor>().
                        TurnScreenOff());
            // The toggle action (on, off or toggle) is read from the command parameters, so one
            // command can force or flip menu bar visibility.
            AddCommandImplementation(ToggleMenuCommandDefinition.Instance, InvokeOn.UIThread,
                (plugIn, context, parameters) => plugIn.UpdateMenu(ToggleCommandDefinition.GetToggleActionType(parameters)));
            AddCommandImplementation(PrintGridCommandDefinition.Instance, InvokeOn.UIThread,
                c => c.GridViewer?.Print(false));
            // When no workspace plug-in is open, the text argument is null. The toggle action here
            // is read from the command's own parameters.
            AddCommandImplementation(SecondScreenOnOffCommandDefinition.Instance, InvokeOn.UIThread,
                (plugIn, context, parameters) =>
                    plugIn.UpdateSecondScreen(
                        context.GridViewer?.CurrentWorkspacePlugIn?.Context.Text, context.GridViewer, ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters)));
            AddCommandImplementation(SetSymbolSecondScreenCommandDefinition.Instance, InvokeOn.UIThread,
                (plugIn, context, parameters) =>
                    plugIn.UpdateSecondScreenSymbol(
                        context.GridViewer?.CurrentWorkspacePlugIn?.Context?.Text, context.GridViewer, ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters)));
            AddCommandImplementation(UpdateCommandDefinition.Instance, InvokeOn.CallingThread,
                (plugIn, context, parameters) => plugIn.CheckForUpdates());
            // The handler is async because switching users is awaited. SwitchUser is static, so it
            // uses no plug-in instance, only the folder path taken from the command parameters.
            AddCommandImplementation(ChangeUserCommandDefinition.Instance, InvokeOn.UIThread,
                 async c => { await ComputerSessionPlugIn.SwitchUser(ChangeUserCommandDefinition.GetUserFolderPath(c.Command.Parameters)); });
        }
    }

}
