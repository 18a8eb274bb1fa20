/*
 * Monitor view choices; Next aliases Cycle, and Advanced to SmallBasic are set to 5 through 8.
 */
namespace SyreVan.Grids.Storage.PlugIns.Access;

public enum ChangeMonitorParameter
{
    Cycle, 
    Video,
    Face,
    Manufacturer,
    Eyes,
    Next = Cycle, Advanced = 5, Automatic = 6, Basic = 7, SmallBasic = 8
}
