using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.IO;

namespace SyreVan.Symbols.SymbolLibraryService
{
    /// <summary>
    /// One installed symbol library: its archive of pictures and indexes, and its licence. A library
    /// with a licence key needs a licence, which the licence source gives and which is asked again
    /// after <see cref="InvalidateLicence"/>; a library without one needs none.
    /// </summary>
    public class SymbolLibrary
    {
        private readonly IArchiveFolder _archiveFolder;
        private readonly Func<string, Licence> _getLicence;
        private readonly object _lock = new object();
        private Licence _licence;
        private List<string> _symbolIds;

        public SymbolLibrary(string libraryId, IArchiveFolder archiveFolder, string licenceKey, Func<string, Licence> getLicence)
        {
            LibraryID = libraryId;
            _archiveFolder = archiveFolder;
            LicenceKey = licenceKey;
            _getLicence = getLicence;
        }

        /// <summary>The id by which picture references name the library, e.g. "[WIDGIT]".</summary>
        public string LibraryID { get; }

        public string LicenceKey { get; }

        public Licence Licence
        {
            get
            {
                lock (_lock)
                {
                    if (_licence == null)
                    {
                        _licence = string.IsNullOrEmpty(LicenceKey)
                            ? new Licence(LicenceStates.NotRequired, 0)
                            : _getLicence?.Invoke(LicenceKey) ?? new Licence(LicenceStates.Invalid, 0);
                    }
                    return _licence;
                }
            }
        }

        /// <summary>The ids of the library's symbols: their paths in the library, without extension.</summary>
        public IEnumerable<string> SymbolIds
        {
            get
            {
                lock (_lock)
                {
                    return _symbolIds ??= _archiveFolder.GetEntries(true)
                        .Where(e => IsSymbolFile(e.FullName))
                        .Select(e => Path.ChangeExtension(e.FullName, null).Replace('\\', '/'))
                        .ToList();
                }
            }
        }

        public void InvalidateLicence()
        {
            lock (_lock)
            {
                _licence = null;
            }
        }

        public IArchiveEntry GetArchiveEntry(string path)
        {
            return _archiveFolder.GetEntry(path);
        }

        public IArchiveFolder GetArchiveFolder(string path)
        {
            return _archiveFolder.GetFolder(path);
        }

        private static bool IsSymbolFile(string path)
        {
            string extension = Path.GetExtension(path);
            return string.Equals(extension, ".wmf", StringComparison.OrdinalIgnoreCase) || string.Equals(extension, ".emf", StringComparison.OrdinalIgnoreCase);
        }
    }
}
