/*
 * Keeps an observable list of ContactCellContent wrappers in step with the Contact records of one
 * ContactCache, and resolves telephone or email addresses to those wrappers. Reads and changes
 * lock on the ContactCacheManager instance, and changes that alter the records end with its Save
 * call; Add, Save and DeleteAll hand their work to the UI dispatcher. Save turns edited view
 * models into one record per address type, and Add merges incoming records into matches found
 * through Resolve.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Contacts;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.IO;
using SyreVan.Logging;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Symbols.Framework.PictureSymbols.Library;
using SyreVan.Threading;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Framework.Storage
{
    public class ContactManager
    {
        private readonly ContactCacheManager _manager;
        /// <summary>
        /// Used only to compare telephone addresses in Resolve; defaults to a current-culture,
        /// case-insensitive comparer when none is given.
        /// </summary>
        private readonly IEqualityComparer<string> _comparer;
        private readonly ContactCache _cache;

        #region Public Properties

        public ContactCache Cache => _cache;
        /// <summary>
        /// Mirrors _cache.Contacts with one wrapper per record; the constructor, Add, SaveAddress
        /// and Clear change both lists together, which is what lets Contacts.Single in SaveAddress
        /// find exactly one match.
        /// </summary>
        public ObservableCollection<ContactCellContent> Contacts { get; private set; }
        /// <summary>
        /// Null when no callback has been set.
        /// </summary>
        public string AccountAddress => AccountAddressCallback != null ? AccountAddressCallback() : null;

        #endregion

        internal Func<string> AccountAddressCallback { get; set; } = null;

        public ContactManager(ContactCache cache, ContactCacheManager manager, IEqualityComparer<string> comparer)
        {
            _cache = cache;
            _manager = manager;
            _comparer = comparer ?? StringComparer.CurrentCultureIgnoreCase;
            Contacts = new ObservableCollection<ContactCellContent>();
            foreach (Contact contact in cache.Contacts)
            {
                Contacts.Add(new ContactCellContent(contact));
            }
        }

        /// <summary>
        /// Case-insensitive in the current culture; two nulls compare equal, so with no callback a
        /// null address would match, though Resolve returns before calling this for null.
        /// </summary>
        public bool IsAccountAddress(string address)
        {
            return string.Equals(address, AccountAddress, StringComparison.CurrentCultureIgnoreCase);
        }

        public IEnumerable<IStorageSaveable> GetFiles()
        {
            return _cache.GetFiles();
        }

        /// <summary>
        /// A null id returns every contact; otherwise only records whose id equals it exactly, case
        /// included.
        /// </summary>
        public Contact[] GetContacts(string id = null)
        {
            lock (_manager)
            {
                return _cache.Contacts.Where(c => id == null || c.Id == id).ToArray();
            }
        }

        /// <summary>
        /// ToDictionary throws if two matching records share an id or an id is null.
        /// </summary>
        public Dictionary<string, Contact> GetContacts(ContactAddressType addressType)
        {
            lock (_manager)
            {
                return _cache.Contacts.Where(c => c.AddressType == addressType).ToDictionary(m => m.Id);
            }
        }

        public ContactCellContent Resolve(string address, ContactAddressType addressType, string language = null)
        {
            if (address == null)
                return null;

            // The telephone address "-1" yields an "Unknown" placeholder that is never added to
            // the cache or the list.
            if (addressType == ContactAddressType.Telephone && address == "-1")
                return new ContactCellContent(new Contact(null, StringTranslator.T("Unknown", "Grid Viewer", null, language), null, addressType, address));

            ContactCellContent contact;
            lock (_manager)
            {
                // Telephone entries are matched with _comparer after trimming and lower-casing the
                // stored address, while the lookup address is lower-cased but not trimmed. Email
                // entries use ordinal equality on the same forms. Any other address type, such as
                // Guid, never matches.
                contact = Contacts.FirstOrDefault(c =>
                {
                    if (c.AddressType == ContactAddressType.Telephone)
                    {
                        return c.AddressType == addressType && _comparer.Equals(c.Address?.Trim().ToLowerInvariant(), address.ToLowerInvariant());
                    }
                    else if (c.AddressType == ContactAddressType.Email)
                    {
                        return c.AddressType == addressType && string.Equals(c.Address?.Trim().ToLowerInvariant(), address.ToLowerInvariant());
                    }

                    return false;
                });
            }

            // For the account's own address the caption becomes the translated "me": a new,
            // unstored wrapper with the user's image when nothing matched, or a change to the
            // Caption of the shared matching wrapper.
            if (IsAccountAddress(address))
            {
                if (contact == null)
                {
                    contact = new ContactCellContent(new Contact(null, StringTranslator.T("me", "Grid Viewer", null, language), GridApp.User.UserImage.InnerSymbol, addressType, address));
                }
                else
                {
                    contact.Caption = StringTranslator.T("me", "Grid Viewer", null, language);
                }
            }

            return contact;
        }

        public void DeleteAll()
        {
            if (Contacts.Count > 0)
            {
                // Only dispatches when there is something to remove; Clear itself saves even when
                // the list is empty.
                ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => 
                {
                    Clear();
                }, true);
            }
        }

        public void Add(Contact[] contacts)
        {
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
            {
                lock (_manager)
                {
                    bool changed = false;
                    foreach (Contact contact in contacts)
                    {
                        // Resolve takes the same lock again; C# monitors are re-entrant, so this
                        // does not block. A match keeps its own model id and only its name and
                        // image are updated.
                        ContactCellContent existing = Resolve(contact.Address, contact.AddressType);
                        if (existing != null)
                        {
                            // Update sits before || so it runs for every match even after changed
                            // is already true.
                            changed = existing.Update(contact.DisplayName, GridImageResolver.ResolveImage(contact.Image), existing.Model.Id) || changed;
                        }
                        else
                        {
                            _cache.Contacts.Add(contact);
                            Contacts.Add(new ContactCellContent(contact));
                            changed = true;
                        }
                    }

                    // The manager is saved only when at least one record was added or updated.
                    if (changed)
                    {
                        _manager.Save();
                    }
                }
            }, true);
        }

        /// <summary>
        /// Removes every stored record with this contact's id and address type from both lists,
        /// then adds one new record when the contact is not deleted and the address is not blank,
        /// setting saved to true. For example, a contact whose phone was cleared loses its
        /// Telephone record and gets none back.
        /// </summary>
        private void SaveAddress(ContactViewModel contact, string address, ContactAddressType addressType, ref bool saved)
        {
            foreach (Contact previous in GetContacts(contact.Id).Where(c => c.AddressType == addressType).ToList())
            {
                _cache.Contacts.Remove(previous);
                Contacts.Remove(Contacts.Single(c => c.Model == previous));
            }

            if (!contact.IsDeleted && !string.IsNullOrWhiteSpace(address))
            {
                saved = true;
                Contact ct = new Contact(contact.Id, contact.DisplayName, contact.Image.InnerSymbol, addressType, address);
                _cache.Contacts.Add(ct);
                Contacts.Add(new ContactCellContent(ct));
            }
        }

        public void Save(IEnumerable<ContactViewModel> contacts)
        {
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => 
            {
                lock(_manager)
                {
                    bool savedDirty = false;
                    // Only dirty view models are processed, as clones, and ToArray fixes that set
                    // before the lists are changed.
                    foreach (ContactViewModel contact in contacts.Where(c => c.IsDirty).Select(c => c.Clone()).ToArray())
                    {
                        savedDirty = true;
                        bool saved = false;

                        SaveAddress(contact, contact.Phone, ContactAddressType.Telephone, ref saved);
                        SaveAddress(contact, contact.Email, ContactAddressType.Email, ref saved);

                        // A Guid record is only a fallback: if the contact got a phone or email
                        // record, or is deleted or empty, address is null and any old Guid record
                        // is just removed. A non-empty contact with no phone or email gets a fresh
                        // Guid address, so it still stays stored.
                        string address = saved || contact.IsDeleted || contact.IsEmpty ? null : Guid.NewGuid().ToString();
                        SaveAddress(contact, address, ContactAddressType.Guid, ref saved);
                    }

                    // Saves once after all contacts when any was dirty, even if nothing ended up
                    // stored.
                    if (savedDirty)
                        _manager.Save();
                }
            }, true);
        }

        /// <summary>
        /// Runs on the calling thread; DeleteAll is the route that goes through the UI dispatcher.
        /// </summary>
        public void Clear()
        {
            lock (_manager)
            {
                Contacts.Clear();
                Cache.Contacts.Clear();

                _manager.Save();
            }
        }
    }
}
