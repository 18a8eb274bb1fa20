namespace SyreVan.Grids.Storage.PlugIns.Framework
{
    public enum LiveCellType
    {
        Info,
        List,
        Viewer,
    }
}
