/*
 * Describes one lake device: its identity and connection state, connecting and disconnecting,
 * reading the firmware version and configuration, writing configuration, checking for and running
 * a firmware update with an optional progress callback, opening Gaia service communication and
 * sending a wake request.
 */
using SyreVan.LakeLib.Gaia;
using SyreVan.LakeLib.Model;
using System;
using System.Threading.Tasks;

namespace SyreVan.LakeLib.Abstraction
{
    public interface ILakeDevice
    {
        string Id { get; }

        string Name { get; }

        bool IsConnected { get; }

        Task<bool> Connect();

        Task<bool> Disconnect();

        Task<Version> GetFirmwareVersion();

        Task<LakeConfig> GetConfig();

        Task SetConfig(LakeConfig config);

        Task<bool> IsFirmwareUpdateAvailable();

        Task<bool> RunFirmwareUpdate(Action<FirmwareUpdateProgress> onProgress = null);

        Task<GaiaServiceComunication> InitializeGaiaServiceComunication();

        Task<bool> SendLakeWakeRequest(LakeWakeRequest request);
    }
}
