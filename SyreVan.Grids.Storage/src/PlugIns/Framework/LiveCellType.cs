namespace SyreVan.Grids.Storage.PlugIns.Framework
{
    public enum LiveCellType
    {
        Info,
        List,
        Viewer,
        ChatCycle,
        // The other names callers give the three kinds: a cell that refreshes itself, one that lists items, one that shows media.
        FunctionCell = Info, Refreshable = Info, NavigationCell = List, MediaCell = Viewer, Unknown = Viewer
    }
}
