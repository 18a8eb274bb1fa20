using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Grid3;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts

{
	/// <summary>
	///     Abstract base class that contacts Auto Content sources are derived from.
	/// </summary>
	public abstract class ContactsAutoContentSourceBase : AutoContent.AutoContentSource
	{
		private readonly ObservableCollection<ContactCellContent> _contacts;
		private readonly ContactAddressType? _addressType;
		private List<CellContentBase> _items;

		/// <summary>
		///		Returns the command needed to execute a particular contact.
		/// </summary>
		/// <param name="cellContent">The contact that is being processed.</param>
		/// <returns>A <see cref="Command"/> generated for the given contact.</returns>
		protected abstract Command GetCommand(ContactCellContent cellContent);

		protected ContactsAutoContentSourceBase(ContactAddressType? addressType)
		{
			_contacts = GridApp.UserContacts.GetManager("Contacts").Contacts;
			_addressType = addressType;
		}

		public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
		{
			if (_items == null)
			{
				_items = new List<CellContentBase>();
				HashSet<string> ids = new HashSet<string>();
				foreach (ContactCellContent contact in _contacts.Concat(GetAdditionalContacts(_contacts))
					.Where(c => c.AddressType == (_addressType ?? c.AddressType) && !string.IsNullOrWhiteSpace(c.Caption) && !ids.Contains(c.Model.Id)))
				{
					ids.Add(contact.Model.Id);
					_items.Add(contact);
				}

				_contacts.CollectionChanged += OnContactsCollectionChanged;
			}

			optionalLastPageItem = null;
			return _items;
		}

		protected void OnContactsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			_contacts.CollectionChanged -= OnContactsCollectionChanged;
			Refresh();
		}

		/// <summary>
		///     Returns any derived type specific contact models that may not be part of the supplied collection.
		/// </summary>
		/// <param name="contacts">The type independent contact models.</param>
		/// <returns>A sequence of derived type specific contact models.</returns>
		protected virtual IEnumerable<ContactCellContent> GetAdditionalContacts(ObservableCollection<ContactCellContent> contacts)
		{
			return Enumerable.Empty<ContactCellContent>();
		}

		public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
		{
			if (cellContent is ContactCellContent contactCellContent)
			{
				yield return GetCommand(contactCellContent);
			}
		}

		public override void Refresh()
		{
			_items = null;
			RaiseAutoContentChanged(false, true);
		}

		protected override void OnDispose()
		{
			_contacts.CollectionChanged -= OnContactsCollectionChanged;
			base.OnDispose();
		}
	}
}
