using System;
using System.Runtime.InteropServices;
using SyreVan.Grids.Grid3.Framework.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;

namespace SyreVan.Grids.Grid3.Framework.Platform
{
    /// <summary>
    /// This computer as the program names it to Online Grids and keys its stored secrets with: its name (the same code the
    /// licences know it by) and its operating system.
    /// </summary>
    public sealed class PlatformInformationService : IPlatformInformationService
    {
        public string UniqueId => System.Environment.MachineName;

        public OnlineGridsDevice CreateOnlineGridsDevice() => new OnlineGridsDevice
        {
            DisplayName = System.Environment.MachineName,
            UniqueId = UniqueId,
            DeviceType = DeviceType.Windows,
            OsName = RuntimeInformation.OSDescription,
            OsVersion = System.Environment.OSVersion.Version.ToString(),
        };
    }
}
