/*
 * Reports whether Lake hardware is available and creates its switches as an input device.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Services;

public interface ILakeHardwareService
{
    bool IsLakeHardwareAvailable { get; }
    IInputDevice CreateLakeSwitches();
}
