namespace SyreVan.Grids.Storage.PlugIns.Access;

public enum ChangeMonitorParameter
{
    Cycle, 
    Video,
    Face,
    Manufacturer,
    Eyes
}
