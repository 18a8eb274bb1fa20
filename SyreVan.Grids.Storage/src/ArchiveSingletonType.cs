/*
 * Names single folders that IDataStore.GetFolder returns; EnvironmentControlSettings has the same
 * value as EnvironmentControl.
 */
namespace SyreVan.Grids.Storage
{
    public enum ArchiveSingletonType
    {
        ComputerSettings,
        EnvironmentControl,
        LicenseAgreements,
        LocalGridSets,
        Calibrations,
        InstallFolder,
        EnvironmentControlSettings = EnvironmentControl,
    }
}
