/*
 * Two launch kinds, Program and WindowsStoreApp; the other three names are aliases of these.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{

    public enum RunProgramType
    {
        Program,
        WindowsStoreApp,
        Normal = Program,
        File = Program,
        Uwp = WindowsStoreApp
    }
}
