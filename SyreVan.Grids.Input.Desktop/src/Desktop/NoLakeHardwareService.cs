// Stands in for the Lorladex (Lake) switch service of the input layer, which would hand on the Bluetooth
// switches of the Windows-only Lake services (SyreVan.LakeLib.Desktop): it reports no Lake device, so no Lake switches are
// offered or created.
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Services;

namespace SyreVan.Grids.Input.Desktop
{
    public class NoLakeHardwareService : ILakeHardwareService
    {
        public bool IsLakeHardwareAvailable => false;

        public IInputDevice CreateLakeSwitches() => null;
    }
}
