/*
 * A list of scan groups that produces a scanning enumerator for a given maximum number of scans.
 */
namespace SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping;

public interface IScanGroupCollection : IList<IScanGroup>
{
    ScanGroupEnumerator GetScanningEnumerator(int maximumScans);
}
