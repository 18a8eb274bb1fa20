namespace SyreVan.Grids.Storage
{
    public enum PlatformType
    {
        Windows,
        iOS
    }
}
