/*
 * The device's side of SyreVan.LakeLib.Desktop's LakeDevice and LakeServices for these tests: LakeDevice
 * reaches the Bluetooth device through Windows' own API, so here ILakeDevice hands GaiaFirmwareUpdater the
 * simulated device the same way (connect = the device is in range again, GAIA = a new
 * GaiaServiceComunication on it), and on connecting listens to its switches as LakeDevice does.
 */
using SyreVan.LakeLib.Abstraction;
using SyreVan.LakeLib.Gaia;
using SyreVan.LakeLib.Model;
using SyreVan.LakeLib.Services;
using SyreVan.LakeLib.Utils;

namespace SyreVan.LakeLib.Tests;

internal sealed class SimulatedLakeDeviceLink(SimulatedLakeDevice device) : ILakeDevice, ILakeSwitches, IFirmwareProvider
{
    private LakeSwitches? _switches;

    public FirmwareInfo? Firmware { get; set; }
    public string Id => "sim";
    public string Name => "Lake";
    public bool IsConnected => device.IsConnected;
    public bool IsSwitchesConnected => IsConnected && _switches is not null;
    public event EventHandler<LakeSwitchEvent>? SwitchPressed;

    public async Task<bool> Connect()
    {
        _switches ??= await LakeSwitches.CreateLakeSwitchListener(device, e => SwitchPressed?.Invoke(this, e), Serilog.Core.Logger.None);
        return device.IsConnected;
    }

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

/// <summary>The Lake services with the one simulated device in range: connecting it makes it the current device.</summary>
internal sealed class SimulatedLakeServices(SimulatedLakeDeviceLink link) : ILakeServices
{
    public ILakeDevice? CurrentLakeDevice { get; private set; }
    public event EventHandler? Discovered;
    public event EventHandler? ConnectedDeviceChanged;

    public IEnumerable<ILakeDevice> GetLakeDevices() => [link];

    public async Task Connect()
    {
        CurrentLakeDevice = await link.Connect() ? link : null;
        ConnectedDeviceChanged?.Invoke(this, EventArgs.Empty);
    }
}
