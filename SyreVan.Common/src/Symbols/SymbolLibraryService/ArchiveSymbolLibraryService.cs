/*
 * Opens symbol libraries from the archives of a collection only when first asked for, and caches
 * each by id. GetArchiveNames maps every archive to an id made from its file name without
 * extension, so "widgit.symbols" gives "[widgit]", and ids are compared ignoring case. GetLibrary
 * opens the archive, reads its licence key and keeps the library and the open archive until
 * Dispose closes every archive and empties the cache. GetSymbol goes through GetLibrary, then
 * looks up the symbol id as an entry path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.Drawing;
using SyreVan.IO;

namespace SyreVan.Symbols.SymbolLibraryService
{
    /// <summary>
    /// The symbol libraries installed as archives (e.g. "widgit.symbols") of a collection: the
    /// library "[widgit]" is the archive widgit.symbols. A library whose archive holds a
    /// licencekey.txt needs the licence of that key, which the licence source gives.
    /// </summary>
    public class ArchiveSymbolLibraryService : ISymbolLibraryService, IDisposable
    {
        public const string LicenceKeyEntryName = "licencekey.txt";

        private readonly IArchiveCollection _libraryArchives;
        private readonly Func<string, Licence> _getLicence;
        /// <summary>
        /// Keyed by the id as the caller gave it, ignoring case; locking this dictionary also
        /// guards _openArchives.
        /// </summary>
        private readonly Dictionary<string, SymbolLibrary> _libraries = new Dictionary<string, SymbolLibrary>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Held open because each library reads entries from its archive later; only Dispose closes
        /// them.
        /// </summary>
        private readonly List<IArchiveFolder> _openArchives = new List<IArchiveFolder>();

        public ArchiveSymbolLibraryService(IArchiveCollection libraryArchives, Func<string, Licence> getLicence)
        {
            _libraryArchives = libraryArchives;
            _getLicence = getLicence;
        }

        public IEnumerable<string> GetLibraryIds()
        {
            return GetArchiveNames().Keys.ToList();
        }

        public SymbolLibrary GetLibrary(string libraryId)
        {
            if (string.IsNullOrEmpty(libraryId))
                return null;

            lock (_libraries)
            {
                if (_libraries.TryGetValue(libraryId, out SymbolLibrary library))
                    return library;

                // The collection's names are read afresh on every cache miss, not kept.
                if (!GetArchiveNames().TryGetValue(libraryId, out string archiveName))
                    return null;

                // A null archive caches nothing, so a later call tries to open it again.
                IArchiveFolder archive = _libraryArchives.OpenArchive(archiveName, ArchiveMode.Read);
                if (archive == null)
                    return null;
                _openArchives.Add(archive);

                // The library's id comes from the archive name, not from libraryId: asking for
                // "[WIDGIT]" with archive "widgit.symbols" caches under "[WIDGIT]" a library whose
                // LibraryID is "[widgit]".
                library = new SymbolLibrary(PictureLibraryHelper.ConvertLibraryKeyToId(Path.GetFileNameWithoutExtension(archiveName)), archive, ReadLicenceKey(archive), _getLicence);
                _libraries.Add(libraryId, library);
                return library;
            }
        }

        /// <summary>
        /// Missing parent when the library is not installed, missing when it lacks the symbol, else
        /// available; with the library's licence either way. Symbols read the same in both directions.
        /// </summary>
        public SymbolResult GetSymbol(SymbolReference reference, PlatformFlowDirection flowDirection, bool statusOnly)
        {
            // A file-name reference has no library, so it reports MissingParent just like an
            // uninstalled library.
            SymbolLibrary library = reference.IsLibraryReference ? GetLibrary(reference.LibraryId) : null;
            if (library == null)
                return new SymbolResult { RequestStatus = SymbolRequestStatus.MissingParent };

            // The symbol id is used as the entry path as it stands, e.g. "star.wmf" for
            // "[GRID3X]star.wmf"; the skin tone is already split off by SymbolReference.
            return new SymbolResult
            {
                RequestStatus = library.GetArchiveEntry(reference.SymbolId) == null ? SymbolRequestStatus.Missing : SymbolRequestStatus.Available,
                Licence = library.Licence,
            };
        }

        public void Dispose()
        {
            lock (_libraries)
            {
                foreach (IArchiveFolder archive in _openArchives)
                {
                    archive.Dispose();
                }
                // With both lists cleared, a later GetLibrary call opens the archive again.
                _openArchives.Clear();
                _libraries.Clear();
            }
        }

        private Dictionary<string, string> GetArchiveNames()
        {
            var names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string name in _libraryArchives.GetNames())
            {
                // When two names give the same id ignoring case, the later one in the collection's
                // order wins.
                names[PictureLibraryHelper.ConvertLibraryKeyToId(Path.GetFileNameWithoutExtension(name))] = name;
            }
            return names;
        }

        private static string ReadLicenceKey(IArchiveFolder archive)
        {
            IArchiveEntry entry = archive.GetEntry(LicenceKeyEntryName);
            if (entry == null)
                return null;
            using (var reader = new StreamReader(entry.Read()))
            {
                // Only the first line counts; a missing or blank one gives null, and SymbolLibrary
                // then needs no licence.
                string key = reader.ReadLine()?.Trim();
                return string.IsNullOrEmpty(key) ? null : key;
            }
        }
    }
}
