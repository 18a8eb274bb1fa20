/*
 * A disposable messaging service that starts synchronising through the given contact and message
 * managers.
 */
using SyreVan.Grids.Grid3.Framework.Storage;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;

public interface IMessagingService : IDisposable
{
	void EnableSynchronisation(
		ContactManager contactManager,
		MessageManager messageManager);
}
