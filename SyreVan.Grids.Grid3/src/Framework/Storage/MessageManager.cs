/*
 * Keeps cached messages grouped into conversations and applies adds, status marks and deletes to
 * both the cache and those groups. The constructor builds the groups from messages already cached.
 * Later changes run through the UI dispatcher while holding a lock on the storage container. Save
 * then persists the container and raises MessagesChanged, whose flag asks for a sync. Messages
 * with conversation ids join threads whose id sets grow as messages arrive; other messages are
 * grouped by sender and by recipients. Conversations lists the groups newest last message first,
 * and each group is kept in ascending timestamp order.
 */
using SyreVan.Collections.Generic;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.MessageCaches;
using SyreVan.Services;
using SyreVan.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SyreVan.Grids.Grid3.Framework.Storage
{
	public class MessageManager
	{
		public IEnumerable<Grids.Storage.Common.IStorageSaveable> GetFiles()
		{
			return _cache.GetFiles();
		}

		private readonly MessageCache _cache;
		private readonly IStorageContainer _manager;
		/// <summary>
		/// The constructor's comparer decides which keys match, so with the phone-number comparer a
		/// local and an international form of one number share a conversation.
		/// </summary>
		private readonly Dictionary<string, ObservableCollection<Message>> _partners;
		/// <summary>
		/// HashSet keys compare by reference, so AddToConversation scans them for a shared id, and
		/// a set can grow after insertion without breaking the lookup.
		/// </summary>
		private readonly Dictionary<HashSet<string>, ObservableCollection<Message>> _threads;

		public event EventHandler<bool>? MessagesChanged;

		public BulkChangeObservableCollection<ObservableCollection<MessageCaches.Message>> Conversations { get; private set; }

		public MessageStatus[] MesageStatusesThatTriggerSync { get; set; } = [MessageStatus.Cancelled];

		public MessageManager(MessageCache cache, IStorageContainer manager, IEqualityComparer<string> comparer)
		{
			_cache = cache;
			_manager = manager;
			// PhoneNumberEqualityComparer.GetComparer returns null for other cache ids, and a null
			// comparer falls back to culture-aware case-insensitive matching.
			_partners = new Dictionary<string, ObservableCollection<Message>>(comparer ?? StringComparer.CurrentCultureIgnoreCase);
			_threads = new Dictionary<HashSet<string>, ObservableCollection<Message>>();
			Conversations = new BulkChangeObservableCollection<ObservableCollection<MessageCaches.Message>>();

			foreach (MessageCaches.Message message in cache.Messages)
				AddToConversation(message);
		}

		public IEnumerable<MessageCaches.Message> GetMessages(string[]? idsFilter = null)
		{
			lock (_manager)
			{
				// The list is copied under the lock, so callers get a snapshot that later changes
				// do not alter.
				return idsFilter is null
					? _cache.Messages.ToList()
					: _cache.Messages.Where(m => idsFilter.Contains(m.Id)).ToList();
			}
		}

		public Dictionary<string, MessageCaches.Message> GetMessagesAsDictionary(string[]? idsFilter = null)
		{
			lock (_manager)
			{
				var dic = new Dictionary<string, MessageCaches.Message>();
				foreach (var m in GetMessages(idsFilter))
				{
					// Null Ids are skipped, and for a repeated Id the first message wins; both
					// cases log a warning.
					if (m.Id is null || dic.ContainsKey(m.Id))
					{
						Logger.Instance.Warn("Invalid or duplicate message Id of \"" + m.Id + "\" found when GetMessagesAsDictionary");
						continue;
					}
					dic[m.Id] = m;
				}

				return dic;
			}
		}

		public event EventHandler<bool> HasSynchronisedChanged;
		public bool HasSynchronised
		{
			get => _cache.HasSynchronised;
			set
			{
				if (value == _cache.HasSynchronised)
					return;
				_cache.HasSynchronised = value;
				HasSynchronisedChanged?.Invoke(this, value);
			}
		}

		public void SetSynchronised(bool hasSynchronised, bool saveIfChanged)
		{
			if (_cache.HasSynchronised == hasSynchronised)
				return;

			// Marking as synchronised without saving is applied directly on the calling thread;
			// every other change is dispatched.
			if (hasSynchronised && !saveIfChanged)
			{
				HasSynchronised = hasSynchronised;
				return;
			}

			ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
			{
				lock (_manager)
				{
					HasSynchronised = hasSynchronised;
					// Losing synchronisation removes every cached message from the cache and from
					// all conversations before saving.
					if (!hasSynchronised)
						DeleteInternal(_cache.Messages.ToArray());
					Save();
				}
			}, true);
		}

		public void Delete(IEnumerable<MessageCaches.Message> messages)
		{
			if (messages is null || messages.Count() == 0)
				return;

			ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
			{
				lock (_manager)
				{
					DeleteInternal(messages);
					Save();
				}
			}, true);
		}

		/// <summary>
		/// Returns false when none of the messages is cached, which is how Add tells a fresh
		/// message from a replacement.
		/// </summary>
		private bool DeleteInternal(IEnumerable<Message> messages)
		{
			var toDelete = messages.Where(m => _cache.Messages.Contains(m)).ToArray();
			if (toDelete.Length == 0)
				return false;

			foreach (var message in toDelete)
			{
				_cache.Messages.Remove(message);
				foreach (var conversation in Conversations)
					if (conversation.Contains(message))
						conversation.Remove(message);
			}
			// Empty conversations must leave Conversations because OnConversationChanged reads
			// every other conversation's last message. They stay in the partner and thread maps,
			// so a later message reuses and reinserts them.
			AfterDeleteInternal();
			return true;
		}

		private void AfterDeleteInternal()
		{
			Conversations.RemoveRange(Conversations.Where(c => c.Count == 0).ToArray());
		}

		public void Mark(IEnumerable<MessageCaches.Message> messages, MessageStatus status, bool validateIds = false)
		{
			if (messages is null || !messages.Any())
				return;

			ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
			{
				lock (_manager)
				{
					// Removes other cached instances that share an Id with a message being marked.
					if (validateIds)
					{
						foreach (var message in messages)
						{
							foreach (var dup in _cache.Messages.Where(m => m.Id == message.Id && m != message).ToList())
								DeleteInternal([dup]);
						}
					}
					// Only cached messages whose status actually changes are touched, and a
					// Deleted message never gets another status.
					foreach (var message in messages.Where(m => m.Status != status && m.Status != MessageStatus.Deleted && _cache.Messages.Contains(m)).ToArray())
					{
						message.Status = status;
						_cache.Messages.IsDirty = true;
						// A Deleted message stays cached with that status but leaves every
						// conversation; other statuses just raise the message's change
						// notification.
						if (status == MessageStatus.Deleted)
						{
							foreach(var conversation in Conversations)
								if (conversation.Contains(message))
									conversation.Remove(message);
						}
						else
							message.RaiseStatusChanged();
						AfterDeleteInternal();
					}

					// A sync is requested when the status is listed in
					// MesageStatusesThatTriggerSync, which is only Cancelled by default.
					if(_cache.Messages.IsDirty)
						Save(MesageStatusesThatTriggerSync.Contains(status));
				}
			}, true);
		}

		/// <summary>
		/// Returns the incoming messages that are Unread and replace no cached message with the
		/// same Id.
		/// </summary>
		public List<Message> Add(Message[] messages, bool save = true)
		{
			var newUnreadMessages = new List<Message>();
			ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
			{
				lock (_manager)
				{
					foreach (var message in messages)
					{
						bool isDuplicate = false;
						if (message.Id is not null)
						{
							// Cached copies with the same Id pass on their state. An Unread
							// message becomes Read if any copy is Read, and Deleted wins because
							// it is checked last. For example, a cached Read "a" plus an incoming
							// Unread "a" leaves one Read "a" that is not reported as new.
							var duplicates = _cache.Messages.Where(m => message.Id == m.Id).ToList();
							if (message.Status is MessageStatus.Unread)
								if (duplicates.Any(m => m.Status == MessageStatus.Read))
									message.Status = MessageStatus.Read;
							if (duplicates.Any(m => m.Status == MessageStatus.Deleted))
								message.Status = MessageStatus.Deleted;
							// Duplicates are replaced, including an earlier message with the same
							// Id from this same array.
							isDuplicate = DeleteInternal(duplicates);
						}
						if (!isDuplicate && message.Status == MessageStatus.Unread)
							newUnreadMessages.Add(message);
						_cache.Messages.Add(message);
						AddToConversation(message);
					}

					if (save)
						Save(messages.Any(m => m.Status == MessageStatus.Cancelled));
				}
			}, true);
			return newUnreadMessages;
		}

		void AddToConversation(MessageCaches.Message message)
		{
			if (message.Status == MessageStatus.Deleted)
				return;
			if (message.Conversations is not null)
			{
				message.Conversations = message.Conversations.Distinct().ToList();
				// The first thread sharing any id is used, even when the ids span two threads. The
				// message's ids are then merged into that set, so later messages carrying any of
				// them join the same thread.
				var ids = _threads.Keys.FirstOrDefault(ids => message.Conversations.Any(id => ids.Contains(id)));
				if (ids is null)
				{
					ids = new HashSet<string>();
					_threads.Add(ids, []);
				}
				foreach (var id in message.Conversations)
					ids.Add(id);

				AddToConversation(message, _threads[ids]);
			}
			else
			{
				// Without conversation ids, a message joins its sender's conversation and also one
				// keyed by its recipients joined in order with ";".
				if (!string.IsNullOrWhiteSpace(message.Sender))
					AddToConversation(message, GetConversation(message.Sender));
				if (message.Recipients is not null)
					AddToConversation(message, GetConversation(string.Join(";", message.Recipients.Select(r => r.Address))));
			}
		}

		void AddToConversation(MessageCaches.Message message, ObservableCollection<MessageCaches.Message> conversation)
		{
			// A message with the same reference or the same non-null Id is not inserted twice, but
			// the conversation is still repositioned.
			if (!conversation.Any(m => ReferenceEquals(m, message) || (message.Id is not null && m.Id == message.Id)))
				conversation.Insert(conversation.Count(m => m.TimeStamp <= message.TimeStamp), message);

			OnConversationChanged(conversation);
		}

		internal void OnConversationChanged(ObservableCollection<MessageCaches.Message> conversation)
		{
			var timestamp = conversation.Last().TimeStamp;
			// Counting the other conversations with a later last message puts newest first. For
			// other last times [9, 7, 4] and this one at 5, the index is 2. Excluding this
			// conversation from the count keeps the index right for Move.
			int idx = Conversations.Count(c => c != conversation && c.Last().TimeStamp > timestamp);
			if (Conversations.Contains(conversation))
				Conversations.Move(Conversations.IndexOf(conversation), idx);
			else
				Conversations.Insert(idx, conversation);
		}

		/// <summary>
		/// Creates an empty collection on first use; it enters Conversations only once a message is
		/// added to it.
		/// </summary>
		public ObservableCollection<MessageCaches.Message> GetConversation(string partner)
		{
			if (!_partners.ContainsKey(partner))
				_partners.Add(partner, new ObservableCollection<MessageCaches.Message>());
			return _partners[partner];
		}

		private void Save(bool triggerSync = false)
		{
			StorageContainerPersister.Save(_manager);
			MessagesChanged?.Invoke(this, triggerSync);
		}

		/// <summary>
		/// Unlike the other changes, this is not dispatched and raises no MessagesChanged.
		/// </summary>
		public void Clear()
		{
			lock (_manager)
			{
				_threads.Clear();
				_partners.Clear();
				Conversations.Clear();
				_cache.Messages.Clear();
				StorageContainerPersister.Save(_manager);
			}
		}
	}
}
