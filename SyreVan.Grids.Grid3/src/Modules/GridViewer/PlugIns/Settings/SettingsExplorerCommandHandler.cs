/*
 * Binds the settings commands that also work from the explorer: screen brightness, on-screen
 * notifications, and the six rest-state toggles, all run on the calling thread. Brightness and
 * rest-state commands do nothing when their service is absent.
 */
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Grids.Storage.PlugIns.Settings;
using SyreVan.Services;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings;

internal class SettingsExplorerCommandHandler : PlugInCommandHandlerBase<SettingsPlugInDefinition, SettingsPlugIn>
{
    public SettingsExplorerCommandHandler(SettingsPlugInDefinition plugInDefinition) : base(plugInDefinition)
    {
        // Option and specific value both come from the command parameters. A null command passes
        // null parameters to the parsing helpers.
        AddCommandImplementation(ScreenBrightnessCommandDefinition.Instance, InvokeOn.CallingThread, c =>
            ServiceContainer.GlobalInstance.GetServiceOrDefault<IBrightness>()
                ?.SetBrightness(
                    SetValueOptionCommandDefinition.GetOption(c.Command?.Parameters), 
                    SetValueOptionCommandDefinition.GetSpecificValue(c.Command?.Parameters)));

        AddCommandImplementation(NotifyCommandDefinition.Instance, InvokeOn.CallingThread, 
                c => Notify(NotifyCommandDefinition.GetText(c.Command?.Parameters), c.GridViewer));

        // All six rest commands share one handler, which passes the invoking command on to
        // ToggleRestState.
        AddCommandImplementation(RestPointerCommandDefinition.Instance, InvokeOn.CallingThread, UpdateRestState);
        AddCommandImplementation(RestTouchCommandDefinition.Instance, InvokeOn.CallingThread, UpdateRestState);
        AddCommandImplementation(RestEyeGazeCommandDefinition.Instance, InvokeOn.CallingThread, UpdateRestState);
        AddCommandImplementation(RestSwitchCommandDefinition.Instance, InvokeOn.CallingThread, UpdateRestState);
        AddCommandImplementation(RestAllCommandDefinition.Instance, InvokeOn.CallingThread, UpdateRestState);
        AddCommandImplementation(RestVoiceRecognitionCommandDefinition.Instance, InvokeOn.CallingThread, UpdateRestState);
    }

    /// <summary>
    /// Notifications use a fixed information symbol and the environment-control colour. Without a
    /// grid viewer, the locale settings passed are null.
    /// </summary>
    private void Notify(string text, GridViewer? gridViewer = null) => 
        Framework.Services.Notification.Enqueue(text
                                           , new LibrarySymbol("[GRID3X]information.wmf")
                                           , CommandCategories.EnvironmentControl.DefaultColour
                                           , gridViewer?.GridSet.Locale.Settings);

    private void UpdateRestState(CommandExecutionContext context)
    {
        var restStateService = GridApp.RestStates;
        // Without a rest-state service the command is ignored.
        if (restStateService != null)
        {
            restStateService.ToggleRestState(context.Command);
        }
    }
}
