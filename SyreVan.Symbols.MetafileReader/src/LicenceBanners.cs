namespace SyreVan.Symbols.MetafileReader
{
    /// <summary>Which symbols carry a licence banner.</summary>
    public enum LicenceBanners
    {
        None,
        All,
        AllButDemo,
    }
}
