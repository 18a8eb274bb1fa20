namespace SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels
{
    /// <summary>
    /// Represents a button set
    /// </summary>
    public enum AccessibleMessageBoxButtons
    {
        OK = 0,
        OKCancel = 1,
        YesNoCancel = 3,
        YesNo = 4,
        Ok = OK,
    }

    /// <summary>
    /// Represents button result codes
    /// </summary>
    public enum AccessibleMessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
        Unspecified = None
    }
}
