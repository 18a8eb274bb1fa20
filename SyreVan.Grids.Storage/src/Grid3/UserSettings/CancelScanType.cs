namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum CancelScanType
{
    None,
    Switch,
    ExtraItemInScan,
    // Names the input code uses.
    ScanTillAcceptMethodActivator = ExtraItemInScan
}
