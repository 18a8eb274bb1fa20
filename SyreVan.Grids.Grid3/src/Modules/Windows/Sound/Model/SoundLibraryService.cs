/*
 * Serves sound effects from one library archive and loads it lazily on the first call to any
 * public method. EnsureLoaded opens the archive and reads its category index, which maps category
 * names to sound references. GetSounds resolves each reference into an entry under the sounds
 * folder, with an optional localized name. If the archive cannot be opened, an empty index is used
 * and GetSound returns entries with no archive entry.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.IO;
using SyreVan.Services;
using SyreVan.Symbols.Indexing;

namespace SyreVan.Grids.Grid3.Modules.Windows.Sound.Model
{
    public class SoundLibraryService : DisposableBase, ISoundLibraryService
    {
        private readonly IArchiveCollection _libraryArchiveCollection;
        private IArchiveFolder? _folder;
        private MultiValueIndex? _categoryIndex;

        public IEnumerable<string> GetCategories()
        {
            EnsureLoaded();
            return _categoryIndex!.GetAllKeys();
        }

        public SoundArchiveEntry GetSound(string reference, Locale? locale = null)
        {
            EnsureLoaded();
            return new SoundArchiveEntry(_folder?.GetEntry(Path.Combine("sounds", reference)), locale?.SoundNames.Value(reference));
        }

        public IEnumerable<SoundArchiveEntry> GetSounds(string category, Locale? locale)
        {
            EnsureLoaded();
            // References whose file is missing are dropped before the rest are sorted by display
            // name.
            return _categoryIndex!.Values(category).Select(s => GetSound(s, locale)).Where(s => s.ArchiveEntry != null).OrderBy(s => s.Name);
        }

        private void EnsureLoaded()
        {
            if (_folder is not null)
                return;

            // _folder stays null on this path, so each later call tries to open the archive again.
            if (_libraryArchiveCollection.OpenArchive("SoundFX.sounds", ArchiveMode.Read) is not IArchiveFolder folder)
            {
                // no sounds available
                _categoryIndex = new MultiValueIndex();
                return;
            }
            _folder = AddDisposable(folder);

            _categoryIndex = new MultiValueIndex(_folder.GetEntry("categories.pix"), null, true, null);
        }

        public SoundLibraryService(IArchiveCollection soundArchives)
        {
            _libraryArchiveCollection = soundArchives;
        }
    }
}
