namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum AcceptScanType
{
    None,
    Switch,
    SelectOnTimeout
}
