namespace SyreVan.Grids.Storage.PlugIns.Framework
{
    public enum LiveCellType
    {
        Info,
        List,
        Viewer,
        ChatCycle, FunctionCell, MediaCell, NavigationCell, Refreshable, Unknown
    }
}
