/*
 * Builds and caches one tree of picture category view models for each locale name, filled from
 * that locale's picture category keys. The private parameterless constructor makes the unnamed
 * root. The other constructor makes each node with a translated caption and an icon path pattern
 * formed from its name.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.Picture.ViewModels
{
    using System.Collections.Generic;
    using Windows.Framework.ViewModels;

    using SyreVan.Grids.Grid3.Framework.Locales;

    using Translation;

    public class PictureCategoryResultViewModel : CategoryResultViewModelBase
    {
        private static Dictionary<string, PictureCategoryResultViewModel> _roots;

        public static PictureCategoryResultViewModel GetRoot(ILocale locale)
        {
            if (_roots == null)
            {
                _roots = new Dictionary<string, PictureCategoryResultViewModel>();
            }

            // The cache is keyed by locale Name, so two locale objects with the same name share
            // one tree, built on the first call only.
            if (!_roots.ContainsKey(locale.Name))
            {
                var pictureCategoryResultViewModel = new PictureCategoryResultViewModel();
                _roots.Add(locale.Name, pictureCategoryResultViewModel);
                Populate(pictureCategoryResultViewModel, locale.PictureCategories.Keys, (n, f, p) => new PictureCategoryResultViewModel(n, f, p));
            }

            return _roots[locale.Name];
        }

        private PictureCategoryResultViewModel()
        {

        }

        private PictureCategoryResultViewModel(string name, string fullName, PictureCategoryResultViewModel parent)
            : base(StringTranslator.T(name, "Symbol Categories"), name, fullName, 0, @"[GRID3X]symbol categories\{0}.png", parent)
        {

        }
    }
}
