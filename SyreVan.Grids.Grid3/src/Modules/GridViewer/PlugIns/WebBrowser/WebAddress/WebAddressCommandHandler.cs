/*
 * Routes address-bar commands to the web address plug-in. Go To Address runs on the UI thread and
 * navigates to the typed text.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.WebAddress;
using SyreVan.Grids.Storage.PlugIns.WebBrowser;
using SyreVan.Text.ObjectModel;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.WebAddress
{
	public class WebAddressCommandHandler:
		SymbolWorkspaceCommandHandler<WebAddressPlugInDefinition, WebAddressPlugIn, WebAddressWorkspaceCore>
	{
		public WebAddressCommandHandler (WebAddressPlugInDefinition plugInDefinition)
			: base (plugInDefinition)
		{
			AddCommandImplementation (
				GoToAddressCommandDefinition.Instance,
				GridCommandHandlerBase.InvokeOn.UIThread,
				context => GetPlugIn (context).GoToAddress());
		}

		/// <summary>
		/// Replacing a word clears the whole box and then inserts the text, so the full address is
		/// replaced. replaceSymbolRun is not used.
		/// </summary>
		public override void ReplaceCurrentWord (TextBase text, CommandExecutionContext context, bool replaceSymbolRun)
		{
			Clear (context);
			InsertText (text, context);
		}
	}
}
