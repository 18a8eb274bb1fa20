/*
 * Registers the chat plug-in under ID "Chat": its symbol workspace cell, its history auto-content
 * cell with a sample-content factory, and its command handler. CreatePlugIn builds a ChatPlugIn.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.PlugIns.Chat.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Chat.WorkspaceCells;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Chat
{
    public class ChatPlugInDefinition : PlugInDefinitionBase<ChatPlugIn>
    {
        /// <summary>
        /// ChatHistoryAutoContentSource compares the current workspace against this ID before
        /// querying suggestions.
        /// </summary>
        public override string ID => "Chat";

        public ChatPlugInDefinition()
        {
            // A null plug-in passes a null core to the cell view model.
            RegisterWorkspace(ChatWorkspaceInfo.Instance, (plugIn, parameters) => new SymbolWorkspaceCellViewModel(ChatWorkspaceInfo.Instance, plugIn?.Core, parameters));
            RegisterAutoContentCell(HistoryAutoContentInfo.Instance, ChatHistoryAutoContentSource.CreateSampleContent);

            CommandHandler = new ChatCommandHandler(this);
        }

        public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState)
        {
            // A null state passes through as null. A state of any other type throws
            // InvalidCastException.
            return new ChatPlugIn(this, gridViewer, (ChatPlugInState) plugInState);
        }
    }
}
