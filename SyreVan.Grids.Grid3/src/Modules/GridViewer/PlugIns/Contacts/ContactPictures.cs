/*
 * Builds a list of contact-picture symbol references from the "contacts.txt" entry in the symbol
 * archive, and yields a library symbol for each one the symbol library service reports as
 * available. Reading the file is lazy and happens once per process, because the list is kept in a
 * static field. The availability check is not cached and runs again on every enumeration.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using SyreVan.Drawing;
using SyreVan.IO;
using SyreVan.Symbols;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Grids.Storage;
using SyreVan.Services;
using SyreVan.Grids.Grid3;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts

{
	/// <summary>
	///     Provides the library symbols listed as available contact pictures.
	/// </summary>
	internal static class ContactPictures
	{
		/// <summary>
		/// Filled at most once, on first enumeration; no lock guards it.
		/// </summary>
		private static List<SymbolReference> _references;

		public static IEnumerable<LibrarySymbol> GetAvailableReferences()
		{
			if (_references == null)
			{
				// Assigned before reading, so a missing entry or a read error leaves an empty or
				// partial list that is never read again.
				_references = new List<SymbolReference>();

				try
				{
					IArchiveEntry entry = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.Symbol).GetEntry("contacts.txt");
					if (entry != null)
					{
						using (StreamReader reader = new StreamReader(entry.Read(), Encoding.UTF8))
						{
							// Reads one reference per line until Peek reports end of stream (-1).
							while (reader.Peek() >= 0)
							{
								SymbolReference symbolRef = new SymbolReference(reader.ReadLine());
								// Lines that do not parse as library references are dropped.
								if (symbolRef.IsLibraryReference)
								{
									_references.Add(symbolRef);
								}
							}
						}
					}
				}
				catch (System.Exception ex)
				{
					Logger.Instance.ErrorFormat("Error reading contacts.txt: {0}", ex);
				}
			}

			// Because this is an iterator, this lookup and the loop below run each time the result
			// is enumerated.
			ISymbolLibraryService libraryService = ServiceContainer.GlobalInstance.GetService<ISymbolLibraryService>();
			foreach (SymbolReference reference in _references)
			{
				if (libraryService.GetSymbol(reference, PlatformFlowDirection.LeftToRight, true).RequestStatus == SymbolRequestStatus.Available)
				{
					yield return new LibrarySymbol(reference.ToString());
				}
			}
		}
	}
}
