namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum AcceptScanType
{
    None,
    Switch,
    SelectOnTimeout,
    // Names the input code uses.
    SelectImmediately = Switch,
    CountdownAfterReleaseKey = SelectOnTimeout,
    Hover = SelectOnTimeout
}
