/*
 * Scanning processor that walks nested scan groups. It exposes the current and next groups and
 * raises TargetActivated, and it can cancel, back up one level or reverse.
 */
using SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping;

namespace SyreVan.Grids.Input.Processors.GroupScanning;

public interface IGroupScanningProcessor : IScanningInputProcessor
{
    event EventHandler<ActivatedTargetEventArgs> TargetActivated;
    IScanGroup CurrentScanGroup { get; }
    IScanGroup NextScanGroup { get; }
    bool IsScanning { get; }
    bool IsGroupAvailable { get; }
    void Cancel();
    void BackUpOneLevel();
    void Reverse();
}
