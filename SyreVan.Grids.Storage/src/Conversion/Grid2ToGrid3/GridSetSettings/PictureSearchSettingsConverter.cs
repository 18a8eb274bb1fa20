/*
 * Converts the ordered list of picture-search library entries between Grid 2 ids and Grid 3 keys.
 * The "[MYPICT]" entry exists only on the Grid 2 side: it is dropped on the way in and put back on
 * the way out.
 */
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Symbols.SymbolLibraryService;
using System.Collections.Generic;
using System.Linq;
using g2 = SyreVan.Grids.Storage.Grid2;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.GridSetSettings
{
    public static class PictureSearchSettingsConverter
    {
        public static Grid3.GridSetSettings.PictureSearchSettings Convert(Grid2.UserSettings.PictureSearchSettings g2PictureSearchSettings)
        {
            // Each remaining id is mapped to a library key and lower-cased. Duplicates are kept as
            // they are.
            return new Grid3.GridSetSettings.PictureSearchSettings()
            {
                PictureSearchKeys = new List<string>(g2PictureSearchSettings.PictureSearchKeys
                    .Where(k => k != "[MYPICT]")
                    .Select(k => PictureLibraryHelper.ConvertLibraryIdToKey(k).ToLowerInvariant()))
            };
        }

        public static g2.UserSettings.PictureSearchSettings ConvertBack(Grid3.GridSetSettings.PictureSearchSettings g3PictureSearchSettings)
        {
            var g2PictureSearch = new Grid2.UserSettings.PictureSearchSettings() { };
            // "[MYPICT]" is always placed first, whatever its original position was. Keys are
            // upper-cased before the id lookup, which mirrors the lower-casing in Convert.
            g2PictureSearch.PictureSearchKeys = new List<string>(new[] { "[MYPICT]" }.Concat(g3PictureSearchSettings.PictureSearchKeys
                .Select(k => PictureLibraryHelper.ConvertLibraryKeyToId(k.ToUpperInvariant()))));
            return g2PictureSearch;
        }
    }
}
