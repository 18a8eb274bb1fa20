namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public enum CategoryType
    {
        [SyreVan.Translation.Translate("Categories", "User Window")]
        None = 0,
        [SyreVan.Translation.Translate("Platform", "User Window")]
        Platform = 1,
        [SyreVan.Translation.Translate("Access", "User Window")]
        Access = 2,
        [SyreVan.Translation.Translate("Symbols", "User Window")]
        Symbols = 3,
        [SyreVan.Translation.Translate("Licence", "User Window")]
        Licence = 4
    }
}
