/*
 * Keeps keyed notification texts in two dictionaries: one per instance for user notifications, and
 * one static dictionary, shared by all instances, for application notifications. That static
 * dictionary is also the single lock for both, so reads, writes and enumeration exclude one
 * another across threads. Each change raises a static event that every instance listens to.
 */
using SyreVan.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage
{
    /// <summary>
    /// Provides a lookup and enumerable sequence of notifications.
    /// Internal storage is synchonized, so can be iterated over and updated safely on different threads.
    /// Access to APPLICATION notification storage is synchonized globally.
    /// </summary>
    public class Notifications : ViewModelBase, IEnumerable<KeyValuePair<NotificationKey, string>>
    {
        public Notifications()
        {
            _userNotifications = new Dictionary<NotificationKey, string>();

            // Because the event is static, a change made through any instance makes every instance
            // announce new NotificationsCount and IsEmpty values.
            AddDisposableEventHandler(h => Notifications.NotificationsChanged += h,
                                      h => Notifications.NotificationsChanged -= h,
                                      (s, e) =>
                                                {
                                                    NotifyOfPropertyChange("NotificationsCount");
                                                    NotifyOfPropertyChange("IsEmpty");
                                                });
        }

        #region Properties

        public int NotificationsCount
        {
            get { lock (_appNotifications) return _userNotifications.Count + _appNotifications.Count; }
        }

        public bool IsEmpty
        {
            get { return NotificationsCount == 0; }
        }

        #endregion

        #region Indexers

        public string this[NotificationType notification, object key]
        {
            get
            {
                var dictionary = GetDictionary(notification);

                string result;

                lock (_appNotifications)
                    return dictionary.TryGetValue(new NotificationKey(notification, key), out result) ? result : null;
            }
            set
            {
                var dictionaryKey = new NotificationKey(notification, key);

                // Setting null removes the entry; any other text adds or replaces it.
                lock (_appNotifications)
                    if (value == null)
                        GetDictionary(notification).Remove(dictionaryKey);
                    else
                        GetDictionary(notification)[dictionaryKey] = value;

                // Raised even when the removed key was absent.
                RaiseNotificationsChanged();
            }
        }

        public string this[NotificationType notification]
        {
            get
            {
                // The keyless form uses a null Key, which is an entry separate from any keyed one
                // of the same type.
                return this[notification, null];
            }
            set
            {
                this[notification, null] = value;
            }
        }

        #endregion

        public void Remove(NotificationType notification)
        {
            var dictionary = GetDictionary(notification);

            lock (_appNotifications)
                foreach (var notificationKey in dictionary.Where(x => x.Key.Type == notification).ToList())
                    dictionary.Remove(notificationKey.Key);

            RaiseNotificationsChanged();
        }

        private static readonly Dictionary<NotificationKey, string> _appNotifications = new Dictionary<NotificationKey, string>();

        private readonly Dictionary<NotificationKey, string> _userNotifications;

        private void RaiseNotificationsChanged()
        {
            if (NotificationsChanged != null)
                NotificationsChanged(this, System.EventArgs.Empty);
        }

        public IEnumerator<KeyValuePair<NotificationKey, string>> GetEnumerator()
        {
            // The sorted copy is made under the lock, so callers may iterate while other threads
            // change the data, but they do not see those changes; the stable OrderBy keeps user
            // entries ahead of application entries within a type.
            lock (_appNotifications)
                return _userNotifications
                    .Concat(_appNotifications)
                    .OrderBy(n => n.Key.Type)
                    .ToList()
                    .GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private Dictionary<NotificationKey, string> GetDictionary(NotificationType notification)
        {
            // Only these three types are application-wide; all other types belong to this
            // instance.
            return notification == NotificationType.TeamViewer ||
                   notification == NotificationType.ConnectionTimeout ||
                   notification == NotificationType.SingleThreadIOConstraint
            ? _appNotifications
            : _userNotifications;
        }

        public static event System.EventHandler NotificationsChanged;

        }


    /// <summary>
    /// Uniquely identifies a kind of notification, perhaps relating to a specific resource.
    /// </summary>
    public struct NotificationKey
    {
        public NotificationType Type;
        /// <summary>
        /// The struct has no Equals override, so lookups compare Type and Key field by field, and
        /// Key values match through their own Equals.
        /// </summary>
        public object Key;

        public NotificationKey(NotificationType type, object key)
        {
            this.Type = type;
            this.Key = key;
        }
    }
}
