/*
 * The device's side of SyreVan.LakeLib.Desktop's LakeDevice for these tests: LakeDevice reaches the
 * Bluetooth device through Windows' own API, so here ILakeDevice hands GaiaFirmwareUpdater the
 * simulated device the same way (connect = the device is in range again, GAIA = a new
 * GaiaServiceComunication on it).
 */
using SyreVan.LakeLib.Abstraction;
using SyreVan.LakeLib.Gaia;
using SyreVan.LakeLib.Model;
using SyreVan.LakeLib.Services;

namespace SyreVan.LakeLib.Tests;

internal sealed class SimulatedLakeDeviceLink(SimulatedLakeDevice device) : ILakeDevice, IFirmwareProvider
{
    public FirmwareInfo? Firmware { get; set; }
    public string Id => "sim";
    public string Name => "Lake";
    public bool IsConnected => device.IsConnected;
    public Task<bool> Connect() => Task.FromResult(device.IsConnected);
    public Task<bool> Disconnect() => Task.FromResult(true);
    public Task<Version> GetFirmwareVersion() => Task.FromResult(device.FirmwareVersion);
    public Task<LakeConfig> GetConfig() => throw new NotSupportedException();
    public Task SetConfig(LakeConfig config) => throw new NotSupportedException();
    public Task<bool> IsFirmwareUpdateAvailable() => throw new NotSupportedException();
    public Task<bool> RunFirmwareUpdate(Action<FirmwareUpdateProgress>? onProgress = null) => throw new NotSupportedException();
    public Task<bool> SendLakeWakeRequest(LakeWakeRequest request) => throw new NotSupportedException();

    public async Task<GaiaServiceComunication> InitializeGaiaServiceComunication() =>
        await GaiaServiceComunication.Initialize(device, Serilog.Core.Logger.None);

    public Task<FirmwareInfo?> GetLatestFirmware() => Task.FromResult(Firmware);
}
