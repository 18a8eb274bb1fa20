/*
 * Creates and holds one message manager per cache id for a user, each backed by a message cache
 * XML file in the archive folder that is loaded or created. An optional validation action per
 * cache id, given at construction, runs on the loaded cache before it is wrapped. Saving gathers
 * the files of every manager created so far.
 */
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.IO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Framework.Storage;

public class MessageCacheManager : CacheManagerBase<MessageManager>, IStorageContainer
{
	private readonly Dictionary<string, Action<MessageCache>> _messageCacheValidation;

	protected override ArchiveUserContentType ArchiveContentType => ArchiveUserContentType.MessagesCache;

	protected override MessageManager CreateOrLoadManager(string cacheId)
	{
		// The file name is the cache id plus ".xml".
		MessageCache messageCache = MessageCache.CreateOrLoad(() => base.ArchiveFolder, cacheId + ".xml", false);
		if (_messageCacheValidation.ContainsKey(cacheId))
		{
			_messageCacheValidation[cacheId](messageCache);
		}
		// The phone number comparer is picked by cache id.
		return new MessageManager(messageCache, this, PhoneNumberEqualityComparer.GetComparer(cacheId));
	}

	IEnumerable<IStorageSaveable> IStorageContainer.GetFiles()
	{
		return _cacheManagers.Values.SelectMany((MessageManager c) => c.GetFiles());
	}

	public MessageCacheManager(UserViewModel user, Dictionary<string, Action<MessageCache>> messageCacheValidation)
		: base(user)
	{
		// Assigned before CreateCacheManagers so the validation map already exists when that call
		// runs.
		_messageCacheValidation = messageCacheValidation;
		CreateCacheManagers();
	}
}
