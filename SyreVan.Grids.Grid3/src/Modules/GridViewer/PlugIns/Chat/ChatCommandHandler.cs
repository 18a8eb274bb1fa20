/*
 * Binds three chat commands to plug-in actions. Each is registered without undo and runs on the
 * calling thread: switching the delete-from-history toggle, deleting one history entry by the
 * index in the command's parameters, and nudging the shift toggle state through
 * ToggleCommandUtility.
 */
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Chat;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Chat
{
    public class ChatCommandHandler : SymbolWorkspaceCommandHandler<ChatPlugInDefinition, ChatPlugIn, SymbolWorkspaceCore>
    {
        public ChatCommandHandler(ChatPlugInDefinition plugInDefinition)
            : base(plugInDefinition)
        {
            AddCommandImplementation(WithNoUndo(DeleteFromHistoryToggleCommandDefinition.Instance), GridCommandHandlerBase.InvokeOn.CallingThread,
                (plugIn, context, parameters) => plugIn.ToggleDeleteFromChatHistory(ToggleCommandDefinition.GetToggleActionType(context.Command.Parameters)));
            // The index read here is the phrase id that ChatHistoryAutoContentSource.GetCommands
            // stored with SetItemIndex, not a list position. It passes unchanged to the
            // repository's DeletePhrase.
            AddCommandImplementation(WithNoUndo(DeleteHistoryAutoContentCommandDefinition.Instance), GridCommandHandlerBase.InvokeOn.CallingThread,
                (plugIn, context, parameters) => plugIn.DeleteFromChatHistory(context.GridViewer, DeleteHistoryAutoContentCommandDefinition.GetItemIndex(parameters)));
            AddCommandImplementation(WithNoUndo(ToggleShiftCommandDefinition.Instance), GridCommandHandlerBase.InvokeOn.CallingThread,
                (plugIn, context, parameters) => ToggleCommandUtility.NudgeShiftState(context.GridViewer, ToggleCommandDefinition.GetToggleActionType(parameters)));
        }
    }
}
