/*
 * Serializable list of contacts, held in an observable collection and saved as a single file.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid3.ContactCaches
{
    public class ContactCache : SerializableBase<ContactCache>, IStorageContainer
    {
        [XmlArray]
        [XmlArrayItem(typeof(Contact))]
        public ObservableCollection<Contact> Contacts { get; set; }

        public ContactCache()
        {
            Contacts = new ObservableCollection<Contact>();
        }

        /// <summary>
        /// This GetFiles is public rather than an explicit implementation, and it yields only this
        /// object.
        /// </summary>
        public IEnumerable<IStorageSaveable> GetFiles()
        {
            // This Serializable class corresponds to a single file. No associated resource files
            // are saved.
            yield return this;
        }
    }
}
