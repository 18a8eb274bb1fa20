using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.FirmwareImage;
using SyreVan.EriskayLib.Framework;
using SyreVan.EriskayLib.MCUmgr;
using System;
using System.Threading.Tasks;

namespace SyreVan.EriskayLib;

public interface IEriskayService
{
    /// <summary>
    /// Returns the current image info as reported by the device's image manager.
    /// </summary>
    Task<FirmwareImageInfo> GetCurrentFirmwareImageInfo();

    /// <summary>
    /// Verify if the given firmware image file is compatible with this Eriskay device
    /// </summary>
    Task<FirmwareUpdateInfo> GetFirmwareUpdateInfo(string firmwarePath);

    /// <summary>
    /// Sends the firmware image at the firmware path to the device and asks it to load it.
    /// </summary>
    /// <param name="firmwarePath">Path to the firmware file</param>
    /// <returns>A task indicating the success of the firmware upload</returns>
    Task<bool> UpdateFirmware(string firmwarePath, Action<FirmwareUpdateProgress>? updateProgressCallback = null);

    ///<summary>
    /// Return the requested feature for the Eriskay device, null if the device does not support the requested feature.
    ///</summary>
    Task<T?> GetFeature<T>()
        where T : class, IEriskayDeviceFeature;

    Task Reboot();
}
