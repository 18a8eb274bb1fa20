/*
 * Maps Grid 2 language names to Grid 3 locale codes and back through Grid2Locales, falling back to
 * "en-GB" or "English" when the lookup returns null.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.GridSetSettings
{
    public static class LanguageConverter
    {
        public static string Convert(string g2Language)
        {
            return Grid2Locales.GetCode(g2Language) ?? "en-GB";
        }

        public static string ConvertBack(string g3Language)
        {
            return Grid2Locales.GetName(g3Language) ?? "English";
        }
    }
}
