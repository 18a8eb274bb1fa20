/*
 * Exposes the scanning settings object an access method carries.
 */
namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public interface IScanningAccessMethod
{
    ScanningAccessSettings ScanningAccessSettings { get;  }
}
