/*
 * Email-backed messaging service that can test its send and receive connections, reports
 * synchronisation state through a property and change event, accepts received contacts, and
 * validates addresses.
 */
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Email;

public interface IEmailConnectorService : IMessagingService, IDisposable
{
	void TestCanReceive();
	void TestCanSend();
	event EventHandler IsSynchronisingChanged;
	bool IsSynchronising { get; }
	void OnContactsReceived(Contact[] e);
	bool IsValidAddress(string address, out string inValidAddressReason);
}
