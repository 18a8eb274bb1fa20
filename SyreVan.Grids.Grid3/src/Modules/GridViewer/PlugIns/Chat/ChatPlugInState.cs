/*
 * Saved state for the chat plug-in. It adds nothing to the generic symbol workspace state.
 * ChatPlugIn.CreatePlugInState returns a new one, and the ChatPlugIn constructor applies one when
 * given.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel.FragmentModel;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Chat
{
    public class ChatPlugInState : SymbolWorkspacePlugInState<ChatPlugIn, SymbolWorkspaceCore>
    {
        public ChatPlugInState()
        {
        }
    }
}
