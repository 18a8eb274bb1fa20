/*
 * Handles phone commands that must work outside the phone workspace. Accepting a call goes
 * straight to the app-wide phone service, not to a plug-in instance.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Phone;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;

public class PhoneExplorerCommandHandler : PlugInCommandHandlerBase<PhonePlugInDefinition, PhonePlugIn>
{
	public PhoneExplorerCommandHandler(PhonePlugInDefinition plugInDefinition)
		: base(plugInDefinition)
	{
		AddCommandImplementation(AcceptCallCommandDefinition.Instance, GridCommandHandlerBase.InvokeOn.CallingThread, delegate(CommandExecutionContext context)
		{
			GridApp.GridPhoneService.AcceptCall();
		});
	}
}
