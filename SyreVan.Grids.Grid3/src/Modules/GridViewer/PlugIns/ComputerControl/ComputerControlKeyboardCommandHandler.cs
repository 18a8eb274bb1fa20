/*
 * Adds caps lock, control and alt commands on top of the send-keys handling it inherits. Each one
 * reads a toggle action from the command parameters and applies it to the plug-in's workspace
 * content, which acts as the keyboard. Speak is overridden to do nothing, so inherited paths that
 * call it produce no speech for this plug-in.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using static SyreVan.Grids.Grid3.Modules.GridViewer.Commands.GridCommandHandlerBase;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl
{
    class ComputerControlKeyboardCommandHandler : SendKeysCommandHandler<ComputerControlKeyboardPlugInDefinition, ComputerControlKeyboardPlugIn>
    {
        public ComputerControlKeyboardCommandHandler(ComputerControlKeyboardPlugInDefinition plugInDefinition)
            : base(plugInDefinition)
        {
            // Caps lock is the only one of the three set on the UI thread; control and alt run on
            // the calling thread.
            AddCommandImplementation(CapsLockCommandDefinition.Instance, InvokeOn.UIThread, (plugIn, context, parameters) => 
            {
                var keyboard = plugIn.WorkspaceContent;
                keyboard.SetCapsLockState(ToggleCommandDefinition.GetToggleActionType(parameters));
            });

            AddCommandImplementation(ToggleControlCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => 
            {
                var keyboard = plugIn.WorkspaceContent;
                keyboard.NudgeControlState(ToggleCommandDefinition.GetToggleActionType(parameters));
            });

            AddCommandImplementation(ToggleAltCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => 
            {
                var keyboard = plugIn.WorkspaceContent;
                keyboard.NudgeAltState(ToggleCommandDefinition.GetToggleActionType(parameters));
            });
        }

        /// <summary>
        /// An empty body keeps any inherited call to Speak from having an effect here.
        /// </summary>
        protected override void Speak(CommandExecutionContext context, SpeakUnit unit, bool moveCaret, bool canUseSecondScreen)
        {
            // ComputerControlKeyboard doesnt speak
        }
    }
}
