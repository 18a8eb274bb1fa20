/*
 * Maps each navigation command definition to the code that runs it. Jump commands call the
 * app-wide navigation service directly on the calling thread. Home- and keyboard-grid changes run
 * on the UI thread through the plug-in instance. Bookmark and self-closing toggles pass the parsed
 * toggle action to the navigation service. All registration happens in the constructor, so every
 * handler instance carries the same command set.
 */
using SyreVan.Grids.Grid3.Modules.CommandEditor;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Navigation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Navigation
{
    public class NavigationCommandHandler : PlugInCommandHandlerBase<NavigationPlugInDefinition, NavigationPlugIn>
    {
        public NavigationCommandHandler(NavigationPlugInDefinition navigationPlugInDefinition) : base(navigationPlugInDefinition)
        {
            // The back, home and keyboard jumps differ only in their special target. The final
            // false argument separates a plain back jump from the self-close command below, which
            // passes true.
            AddCommandImplementation(JumpBackCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => GridApp.Navigation.JumpToTarget(SpecialJumpTarget.Back, context, false));
            AddCommandImplementation(JumpHomeCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => GridApp.Navigation.JumpToTarget(SpecialJumpTarget.Home, context, false));
            AddCommandImplementation(JumpToKeyboardGridCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => GridApp.Navigation.JumpToTarget(SpecialJumpTarget.Keyboard, context, false));
            // These two commands run on the UI thread and act through the plug-in rather than the
            // navigation service. The grid name is read from context.Command.Parameters, not from
            // the parameters argument.
            AddCommandImplementation(SetHomeGridCommandDefinition.Instance, InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.ChangeHomeGrid(BaseGridNameCommandDefinition.GetGridName(context.Command.Parameters)));
            AddCommandImplementation(SetKeyboardGridCommandDefinition.Instance, InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.ChangeKeyboardGrid(BaseGridNameCommandDefinition.GetGridName(context.Command.Parameters)));
            AddCommandImplementation(JumpToGridCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => GridApp.Navigation.JumpToGrid(JumpToGridCommandDefinition.GetGridName(context.Command.Parameters), context));
            AddCommandImplementation(SelfCloseCommandDefinition.Instance, InvokeOn.CallingThread, (plugIn, context, parameters) => GridApp.Navigation.JumpToTarget(SpecialJumpTarget.Back, context, true));
            AddCommandImplementation(BookmarkToggleCommandDefinition.Instance, InvokeOn.UIThread, (plugIn, context, parameters) => GridApp.Navigation.ToggleBookmark(ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters)));
            AddCommandImplementation(ToggleSelfClosingCommandDefinition.Instance, InvokeOn.UIThread, (plugIn, context, parameters) => GridApp.Navigation.ToggleSelfClosing(ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters)));
            // This command is registered with an empty body, so it is recognised and runs without
            // doing anything here.
            AddCommandImplementation(PreventSelfClosingCommandDefinition.Instance, InvokeOn.UIThread, (context) => { });
        }
    }
}
