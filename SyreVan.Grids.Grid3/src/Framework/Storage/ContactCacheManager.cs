/*
 * Holds the user's contact caches, one ContactManager per cache id, and resolves addresses to
 * contact cell content through the cache named Contacts. Each manager loads or creates its cache
 * file in the user's contact-cache folder, and any change to its contact list raises
 * ResolveChanged so listeners can refresh resolved content. Save passes this object, as an
 * IStorageContainer, to the persister; its GetFiles gathers the files of every loaded manager.
 */
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.Explorer;

namespace SyreVan.Grids.Grid3.Framework.Storage
{
    public class ContactCacheManager : CacheManagerBase<ContactManager>, IStorageContainer
    {
        public event EventHandler? ResolveChanged;

        protected override ArchiveUserContentType ArchiveContentType => ArchiveUserContentType.ContactCacheSettings;

        protected override ContactManager CreateOrLoadManager(string cacheId)
        {
            // The folder is supplied as a delegate and the file name is the cache id plus .xml,
            // for example Contacts.xml.
            var cache = ContactCache.CreateOrLoad(() => ArchiveFolder, cacheId + ".xml");
            // The phone-number comparer is chosen from the cache id.
            var manager = new ContactManager(cache, this, PhoneNumberEqualityComparer.GetComparer(cacheId))
            {
                AccountAddressCallback = () => GridApp.User?.Settings.EmailSettings.GetEmailAddress()
            };
            manager.Contacts.CollectionChanged += OnContactsCollectionChanged;
            return manager;
        }

        private void OnContactsCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ResolveChanged?.Invoke(this, EventArgs.Empty);
        }

        IEnumerable<IStorageSaveable> IStorageContainer.GetFiles()
        {
            return _cacheManagers.Values.SelectMany(c => c.GetFiles());
        }

        public ContactCellContent? Resolve(string address, ContactAddressType addressType)
        {
            // Goes through GetManager, so the Contacts manager is created on first use when no
            // Contacts.xml was loaded.
            return GetManager("Contacts").Resolve(address, addressType);
        }

        /// <summary>Writes the changed contact caches to the user's folder.</summary>
        public void Save()
        {
            StorageContainerPersister.Save(this);
        }

        /// <summary>
        /// The base constructor opens the folder first; the existing caches are loaded only after
        /// that.
        /// </summary>
        public ContactCacheManager(UserViewModel user) : base(user)
        {
            CreateCacheManagers();
        }
    }
}
