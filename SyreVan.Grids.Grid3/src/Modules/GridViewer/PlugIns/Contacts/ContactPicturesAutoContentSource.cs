/*
 * Supplies the Auto Content cells a user can pick from as a contact picture. The cells are a
 * delete (cross) cell, the configured contact pictures whose library is an available
 * picture-search source, and the pictures of saved or phone contacts whose names match words in
 * the plug-in's text. The configured pictures are cached for the lifetime of the source. The whole
 * list is rebuilt after the plug-in text changes. Each cell becomes a select-photo command that
 * carries either a picture reference or embedded file data, except the delete cell, whose command
 * has neither.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.Diagnostics;
using SyreVan.Extensions;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts;
using SyreVan.Grids.Storage.Grid3.Common;
using PluginContacts = SyreVan.Grids.Storage.PlugIns.Contacts;
using SyreVan.Grids.Storage.Grid3.ContactCaches;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.Contacts.AutoContentCells;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Contacts;
using SyreVan.Symbols;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Text.TextProcessing;
using SyreVan.Text.TextProcessing.Symboliser;
using SyreVan.Xml;
using SyreVan.Grids.Grid3;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts

{
	/// <summary>
	///     Auto Content source offering pictures that can be chosen for a contact.
	/// </summary>
	public class ContactPicturesAutoContentSource : AutoContent.AutoContentSource
	{
		private readonly ContactsPlugIn _plugIn;
		/// <summary>
		/// Kept apart from _items so a text change rebuilds the list without reading contacts.txt
		/// again.
		/// </summary>
		private List<CellContentBase> _pictureSearchItems;
		private List<CellContentBase> _items;
		/// <summary>
		/// One shared instance, so GetCommands can spot the delete cell by reference.
		/// </summary>
		private static readonly ISymbol _deleteSymbol = new LibrarySymbol("[GRID3X]cross.wmf");

		public static CellContentBase CreateSampleContent(int index)
		{
			return new CellContent(string.Format(Translation.StringTranslator.T("Contact picture {0}", "Auto Content"), index), new LibrarySymbol("[GRID3X]contact.wmf"));
		}

		public ContactPicturesAutoContentSource(ContactsPlugIn plugIn)
		{
			_plugIn = plugIn;
			// Subscribes so typed text invalidates the cached items; OnDispose removes the
			// handler.
			if (_plugIn != null)
			{
				_plugIn.TextChanged += OnWorkspaceTextChanged;
			}
		}

		protected override void OnDispose()
		{
			if (_plugIn != null)
			{
				_plugIn.TextChanged -= OnWorkspaceTextChanged;
			}
			base.OnDispose();
		}

		public override AutoContentInfoDefinitionBase CellInfo
		{
			get { return ContactPicturesAutoContentInfo.Instance; }
		}
		
		public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
		{
			if (_items == null)
			{
				if (_pictureSearchItems == null)
				{
					// Every image here is a LibrarySymbol, which the cast on the filter below
					// relies on.
					_pictureSearchItems = ContactPictures.GetAvailableReferences().Select(c => new CellContent(null, c)).Cast<CellContentBase>().ToList();
				}

				_items = new List<CellContentBase>();

				_items.Add(new CellContent(null, _deleteSymbol));
				// Library names are turned into ids and compared case-insensitively with each
				// reference's LibraryId.
				HashSet<string> libraries = new HashSet<string>(_plugIn.TextProcessor.PictureSearchService.AvailableSources.Select(s => Symbols.SymbolLibraryService.PictureLibraryHelper.ConvertLibraryKeyToId(s.Name)), StringComparer.OrdinalIgnoreCase);
				_items.AddRange(_pictureSearchItems.Where(c => libraries.Contains(((LibrarySymbol) c.Image).SymbolReference.LibraryId)));

				if (_plugIn.GetText() != null)
				{

					// Lowercases the text, splits on spaces and keeps words longer than one
					// character, so "Jo Smith a" gives ["jo", "smith"].
					string[] searchWords = _plugIn.GetText().Text.ToLowerInvariant().Split(' ').Where(s => s.Length > 1).ToArray();

					if (searchWords.Length > 0)
					{
						// Marks where contact cells start, so the duplicate check below skips the
						// delete cell and library pictures.
						int firstContactItem = _items.Count;
						List<ISymbol> gridContactSymbols = new List<ISymbol>();
						ContactViewModel currentContactModel = _plugIn.Core.Contact;
						if (currentContactModel != null)
						{
							if (currentContactModel.Image.InnerSymbol != null)
							{
								gridContactSymbols.Add(currentContactModel.Image.InnerSymbol);
							}
						}

						// Merges both managers' matching contacts and sorts them by display name
						// before adding.
						foreach (Contact dbContactModel in new[] { "Contacts", "Phone" }.SelectMany(m => GridApp.UserContacts.GetManager(m).GetContacts()).Where(c => IsMatch(c, searchWords)).OrderBy(c => c.DisplayName))
						{
							ISymbol dbContact = GridImageResolver.ResolveImage(dbContactModel.Image);
							if (dbContact != null)
							{
								// Skips a picture whose content equals one already added as a
								// contact cell or the current contact's image.
								if (!_items.Skip(firstContactItem).Select(i => i.Image).Concat(gridContactSymbols).Any(s => dbContact.ContentEquals(s)))
								{
									_items.Add(new CellContent(dbContactModel.DisplayName, GridImageResolver.ResolveImage(dbContactModel.Image)));
								}
							}
						}
					}
				}
			}

			// The list holds no separate last-page item.
			optionalLastPageItem = null;
			return _items;
		}

		private bool IsMatch(Contact contact, string[] searchWords)
		{
			// Only contacts that have an image file or a symbol reference can match.
			if (contact.Image.File != null || !string.IsNullOrEmpty(contact.Image.SymbolReference))
			{
				if (contact.DisplayName != null)
				{
					// Prefix match on each name word, so "Joanna Smith" matches the word "jo" or
					// "sm".
					return contact.DisplayName.Split(' ').Select(n => n.ToLowerInvariant()).Any(n => searchWords.Any(w => n.StartsWith(w)));
				}
			}
			return false;
		}

		private void OnWorkspaceTextChanged(object sender, System.EventArgs e)
		{
			// Clearing only _items forces the next GetItems to rebuild the list, including the
			// library picture filter.
			_items = null;
			RaiseAutoContentChanged(false, true);
		}

		public override IEnumerable<Command> GetCommands(CellContentBase cellContent)
		{
			if (cellContent != null && cellContent.Image != null)
			{
				Command cmd = new Command(PluginContacts.SelectPhotoCommandDefinition.Instance);
				// Reference comparison; the delete cell gets a select-photo command with no
				// picture set.
				if (cellContent.Image != _deleteSymbol)
				{
					// Data symbols are passed as file data built from their stream; any other
					// image is passed by its picture reference.
					DataSymbol dataImage = cellContent.Image as DataSymbol;
					if (dataImage == null)
					{
						PluginContacts.SelectPhotoCommandDefinition.SetPictureReference(cmd.Parameters, cellContent.Image.PictureReference);
					}
					else
					{
						OpenEmbeddedFileCommandDefinitionBase.SetFileData(cmd.Parameters, Grids.Storage.Common.FileData.FromStreamFunc(cellContent.Image.PictureReference, dataImage.GetStream));
					}
				}
				yield return cmd;
			}
		}
	}
}
