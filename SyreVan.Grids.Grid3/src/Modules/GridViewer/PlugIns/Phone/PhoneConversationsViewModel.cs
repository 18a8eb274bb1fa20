/*
 * Shows the call history as a list of conversations, built from the phone plug-in's message and
 * contact managers for phone addresses. A conversation is marked read once the user moves to
 * another one.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.PlugIns.Framework.Messaging;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone;

public class PhoneConversationsViewModel : ConversationsViewModelBase
{
	private readonly PhonePlugIn _plugIn;

	protected override string NotSynchronisedText
	{
		get
		{
			return StringTranslator.T("Connect a phone to see your call history here.", "Grid Viewer");
		}
	}

	public PhoneConversationsViewModel(PhonePlugIn plugIn)
		: base(plugIn?.MessageManager, plugIn?.ContactManager, ContactAddressType.Phone, plugIn?.GridViewer?.GridSet?.Settings.Language)
	{
		_plugIn = plugIn;
	}

	protected override void OnCurrentItemChanged(ConversationViewModel previousItem)
	{
		// Marking read needs the plug-in's message manager, so it is skipped without a plug-in,
		// and also when no item was selected before.
		if (_plugIn != null)
		{
			previousItem?.MarkRead(_plugIn.MessageManager);
		}
	}
}
