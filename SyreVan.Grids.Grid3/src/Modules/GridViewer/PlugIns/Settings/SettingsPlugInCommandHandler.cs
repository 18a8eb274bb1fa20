/*
 * Command table for the settings plug-in inside a running grid viewer. It takes over the explorer
 * commands and adds edit mode, grid explorer, grid-set switching and data recording, plus two
 * commands bound to empty handlers.
 */
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Grids.Storage.PlugIns.Settings;
using System;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings;

internal class SettingsPlugInCommandHandler : PlugInCommandHandlerBase<SettingsPlugInDefinition, SettingsPlugIn>
{
    public SettingsPlugInCommandHandler(SettingsPlugInDefinition plugInDefinition, SettingsExplorerCommandHandler explorerCommands) : base(plugInDefinition)
    {
        // Explorer commands are added first, so the brightness, notify and rest commands also work
        // inside the viewer.
        AddRange(explorerCommands);
        
        // Both commands close the viewer; the flag passed to Close is true for edit mode and false
        // for the grid explorer.
        AddCommandImplementation(EditModeCommandDefinition.Instance, InvokeOn.UIThread,
                                (plugIn, _, _) => plugIn.GridViewer.Close(true));
        
        AddCommandImplementation(GridExplorerCommandDefinition.Instance, InvokeOn.UIThread,
                                 (plugIn, _, _) => plugIn.GridViewer.Close(false));
        
        AddCommandImplementation(ChangeGridSetCommandDefinition.Instance, InvokeOn.UIThread,
                                 async (plugIn, _, parameters) =>
                                     {
                                         var gridSetName = ChangeGridSetCommandDefinition.GetGridSetName(parameters);
                                         // The grid set is looked up by the name in the
                                         // parameters, and the jump to it is awaited on the UI
                                         // thread.
                                         var gridSet = GridApp.UserGridSets.GetGridSet(gridSetName);
                                         await GridApp.Navigation.JumpToGridSet(gridSet);
                                     });
        
        // Data recording maps to the plug-in's privacy toggle, with the action read from the
        // parameters.
        AddCommandImplementation(DataRecordingCommandDefinition.Instance, InvokeOn.CallingThread,
                                (plugIn, _, parameters) => plugIn.UpdatePrivacyMode(DataRecordingCommandDefinition.GetToggleActionType(parameters)));
        
        // Registered with no body, so these commands are accepted but do nothing here.
        AddCommandImplementation(RequiredFeatureCommandDefinition.Instance, InvokeOn.CallingThread, _ =>
                                    {

                                    });
        
        AddCommandImplementation(FastTypingDwellCommandDefinition.Instance, InvokeOn.CallingThread, _ =>
                                    {

                                    });
    }
}
