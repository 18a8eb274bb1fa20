/*
 * The device's side of SyreVan.LakeLib.Desktop's LakeDevice and LakeServices for these tests: LakeDevice
 * reaches the Bluetooth device through Windows' own API, so here ILakeDevice hands GaiaFirmwareUpdater the
 * simulated device the same way (connect = the device is in range again, GAIA = a new
 * GaiaServiceComunication on it), and on connecting listens to its switches and tells the services' connection
 * callback as LakeDevice does.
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
    public Action<SimulatedLakeDeviceLink>? ConnectionCallback { get; set; }
    public string Id => "sim";
    public string Name => "Lake";
    public bool IsConnected => device.IsConnected;
    public bool IsSwitchesConnected => IsConnected && _switches is not null;
    public event EventHandler<LakeSwitchEvent>? SwitchPressed;

    public async Task<bool> Connect()
    {
        _switches ??= await LakeSwitches.CreateLakeSwitchListener(device, e => SwitchPressed?.Invoke(this, e), Serilog.Core.Logger.None);
        ConnectionCallback?.Invoke(this);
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

/// <summary>
/// The Lake services with the one simulated device: once they look for devices (from GetLakeDevices on, as
/// LakeServices starts its discovery) they find it while it is in range, and its connecting makes it the current device.
/// </summary>
internal sealed class SimulatedLakeServices : ILakeServices
{
    private readonly SimulatedLakeDeviceLink _link;
    private bool _discovering, _inRange;

    public SimulatedLakeServices(SimulatedLakeDeviceLink link)
    {
        _link = link;
        link.ConnectionCallback = device =>
        {
            CurrentLakeDevice = device.IsConnected ? device : null;
            ConnectedDeviceChanged?.Invoke(this, EventArgs.Empty);
        };
    }

    public ILakeDevice? CurrentLakeDevice { get; private set; }
    public event EventHandler? Discovered;
    public event EventHandler? ConnectedDeviceChanged;

    public IEnumerable<ILakeDevice> GetLakeDevices()
    {
        _discovering = true;
        return _inRange ? [_link] : [];
    }

    /// <summary>The device comes in range: discovered if the services are looking.</summary>
    public void ComeInRange()
    {
        _inRange = true;
        if (_discovering)
            Discovered?.Invoke(this, EventArgs.Empty);
    }
}
