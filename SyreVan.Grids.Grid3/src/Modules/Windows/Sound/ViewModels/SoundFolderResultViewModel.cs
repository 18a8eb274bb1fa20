/*
 * Provides one lazily built tree of sound effect categories for the sound browser. The first read
 * of Root creates a parentless node and passes the category names from the global sound library
 * service to Populate, with a factory for child nodes. Later reads return that same tree.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Sound.ViewModels
{
    public class SoundFolderResultViewModel : CategoryResultViewModelBase
    {
        private static SoundFolderResultViewModel s_root;

        public override bool ShowCaption => false;

        private SoundFolderResultViewModel() { }

        private SoundFolderResultViewModel(string name, string fullName, SoundFolderResultViewModel parent)
            : base(name.T("SoundFX Categories"), name, fullName, 0, "[GRID3X]soundfx categories\\{0}.png", parent) { }

        public static SoundFolderResultViewModel Root
        {
            get
            {
                if (s_root is null)
                {
                    s_root = new SoundFolderResultViewModel();
                    Populate(s_root, ServiceContainer.GlobalInstance.GetService<ISoundLibraryService>().GetCategories(), (n, f, p) => new SoundFolderResultViewModel(n, f, p));
                }

                return s_root;
            }
        }
    }
}
