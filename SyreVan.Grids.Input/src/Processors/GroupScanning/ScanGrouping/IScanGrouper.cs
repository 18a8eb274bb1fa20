/*
 * Checks whether a group can be split and builds its child groups.
 */
namespace SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping;

public interface IScanGrouper
{
    bool CanCreateChildGroups(IScanGroup group);
    IScanGroupCollection CreateChildGroups(IScanGroup group);
}
