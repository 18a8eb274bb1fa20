/*
 * Enumerates category kinds. The first five carry translated labels, and the later names either
 * alias them or add explicit values from 5 to 11.
 */
namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public enum CategoryType
    {
        /// <summary>
        /// None is labelled "Categories", not with a word for "none".
        /// </summary>
        [SyreVan.Translation.Translate("Categories", "User Window")]
        None = 0,
        [SyreVan.Translation.Translate("Platform", "User Window")]
        Platform = 1,
        [SyreVan.Translation.Translate("Access", "User Window")]
        Access = 2,
        [SyreVan.Translation.Translate("Symbols", "User Window")]
        Symbols = 3,
        [SyreVan.Translation.Translate("Licence", "User Window")]
        Licence = 4,
        Lorladex = 5, OnlineGrids = Lorladex, SymbolLibraries = Symbols,
        ACCESS_NEEDS = Access, App = Platform, Collection = 6, CuratedCategory = 7, GridSet = 8, Therapy = 9, Topic = 10, USER_CREATED = 11,
        Symbol = Symbols, Input = Access
    }
}
