/*
 * Wraps one Bluetooth LE lake device discovered by the desktop Bluetooth layer, connecting to it,
 * exposing its switch presses as an event, and reading and writing its firmware version, wake
 * request and config characteristics. Connect starts at most one ConnectInternal run at a time;
 * that run opens the device, checks that it offers every required service and then attaches a
 * switch listener. Every connection change, whether raised by the device or by Connect and
 * Disconnect, goes through OnConnectionChanged, which reports this instance to the owner's
 * callback. Characteristic access returns null or false when no device is open.
 */
using SyreVan.LakeLib.Abstraction;
using SyreVan.LakeLib.Abstraction.Bluetooth;
using SyreVan.LakeLib.Desktop.Bluetooth;
using SyreVan.LakeLib.Gaia;
using SyreVan.LakeLib.Model;
using SyreVan.LakeLib.Services;
using SyreVan.LakeLib.Utils;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

using ILogger = Serilog.ILogger;

namespace SyreVan.LakeLib.Desktop.Services;

public class LakeDevice : ILakeDevice, ILakeSwitches
{
    private readonly SLBluetoothDeviceInfo _deviceInfo;
    private readonly ILogger _logger;
    private readonly IFirmwareProvider? _firmwareProvider;
    private readonly Action<LakeDevice> _onConnectedLakeDeviceCallback;
    private readonly object _connectionLock = new();
    private readonly object _getCharacteristicLock = new();
    private readonly Dictionary<string, Task<GattCharacteristic?>> _characteristicRequests = [];
    private LakeSwitches? _switches;
    private Task<bool>? _connectionTask;
    private ISLBluetoothLEDevice? _device;
    /// <summary>
    /// Byte length of the config value from the last successful GetConfig, handed to the serializer
    /// in SetConfig; it stays null until GetConfig has read a value.
    /// </summary>
    private int? _configCharacteristicLength;

    public string Id => _deviceInfo.Id;

    public string Name => _deviceInfo.Name;

    public bool IsConnected => _device?.IsConnected ?? false;

    /// <summary>
    /// Also becomes false after Disconnect, because IsConnected turns false once the device is
    /// released, even though the switch listener is kept.
    /// </summary>
    public bool IsSwitchesConnected => IsConnected && _switches is not null;

    public event EventHandler<LakeSwitchEvent>? SwitchPressed;

    public LakeDevice(SLBluetoothDeviceInfo deviceInfo, Action<LakeDevice> onConnectedLakeDeviceCallback, ILogger logger, IFirmwareProvider? firmwareProvider = null)
    {
        _deviceInfo = deviceInfo;
        _onConnectedLakeDeviceCallback = onConnectedLakeDeviceCallback;
        _firmwareProvider = firmwareProvider;
        _logger = logger;
    }

    /// <summary>
    /// Concurrent callers share the same pending task, so only one ConnectInternal runs at a time;
    /// an already connected device returns true without reconnecting.
    /// </summary>
    public async Task<bool> Connect()
    {
        Task<bool> connectTask;
        lock (_connectionLock)
        {
            if (IsConnected) return true;

            connectTask = _connectionTask ?? (_connectionTask = Task.Run(ConnectInternal));
        }

        return await connectTask;
    }

    private async Task<bool> ConnectInternal()
    {
        try
        {
            // Releases any earlier device before opening a new one, so the previous handle is
            // disposed rather than replaced.
            _ = await Disconnect();

            var device = await SLBluetoothLEDevice.FromDeviceInfoAsync(_deviceInfo, OnConnectionChanged, _logger);
            if (device is null)
            {
                _logger.Error("Failed to find lake device from device info ID \"{Id}\"", _deviceInfo.Id);
                return false;
            }
            _device = device;
            var services = (await device.GetServices(nameof(ConnectInternal))).Select(s => s.Uuid).ToList();
            // A device lacking any required service UUID is disconnected and reported as failed.
            if (!LakeServiceGuids.RequiredServices.All(services.Contains))
            {
                _ = await Disconnect();
                _logger.Error("Failed to find required services for {Name}", _deviceInfo.Name);
                return false;
            }
            _logger.Information("Found required services for {Name}, connected.", _deviceInfo.Name);
            _switches = await LakeSwitches.CreateLakeSwitchListener(device, e => SwitchPressed?.Invoke(this, e), _logger);
            // This runs while _connectionTask is still set, so OnConnectionChanged notifies the
            // owner but skips its warning log.
            OnConnectionChanged();
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Connection to {Name} exception", _deviceInfo.Name);
            _ = await Disconnect();
        }
        finally
        {
            // Clearing the task on every outcome lets a later Connect call start a fresh attempt.
            _connectionTask = null;
        }
        return IsConnected;
    }

    /// <summary>
    /// Logs a warning only for changes that occur outside a connect attempt; the callback runs
    /// after the lock is released, in all cases.
    /// </summary>
    private void OnConnectionChanged()
    {
        lock (_connectionLock)
        {
            if (_device is not null && _connectionTask is null)
            {
                _logger.Warning("Connection status for {Name} changed to {IsConnected}", Name, IsConnected);
            }
        }
        _onConnectedLakeDeviceCallback.Invoke(this);
    }

    public Task<bool> Disconnect()
    {
        lock (_connectionLock)
        {
            _device?.Dispose();
            _device = null;
        }
        OnConnectionChanged();
        // Always reports success, even when no device was open.
        return Task.FromResult(true);
    }

    public async Task<Version?> GetFirmwareVersion()
    {
        var characteristic = await GetDeviceCharacteristic(LakeServiceGuids.DeviceInfoService, LakeServiceGuids.FirmwareVersionCharacteristic);
        if (characteristic is null)
        {
            return null;
        }

        var versionString = await characteristic.ReadStringAsync();
        // A string such as "1.2.3" parses to version 1.2.3; text that does not parse yields null.
        if (Version.TryParse(versionString, out var version))
        {
            return version;
        }

        return null;
    }

    public async Task<bool> IsFirmwareUpdateAvailable()
    {
        if (_firmwareProvider is null)
        {
            return false;
        }

        var latestFirmware = await _firmwareProvider.GetLatestFirmware();
        if (latestFirmware is null)
        {
            return false;
        }

        var firmwareVersion = await GetFirmwareVersion();
        // Any difference counts: device 2.0 against latest 1.9 also returns true.
        return firmwareVersion is not null && firmwareVersion != latestFirmware.Version;
    }

    public async Task<bool> SendLakeWakeRequest(LakeWakeRequest request)
    {
        var characteristic = await GetDeviceCharacteristic(LakeServiceGuids.LakeService, LakeServiceGuids.LakeWakeCharacteristic);
        // Sends the request's enum value as a single byte; without the characteristic the result
        // is false.
        return await (characteristic?.WriteValueAsync([(byte)request], true) ?? Task.FromResult(false));
    }

    public async Task<LakeConfig?> GetConfig()
    {
        var characteristic = await GetDeviceCharacteristic(LakeServiceGuids.LakeService, LakeServiceGuids.LakeConfigCharacteristic);
        if (characteristic is null)
        {
            return null;
        }
        var buffer = await characteristic.ReadBytesAsync() ;
        if (buffer is null)
        {
            return null;
        }
        _configCharacteristicLength = buffer.Length;
        return LakeConfigUtils.DeserializeLakeConfig(buffer, _logger);
    }

    public async Task SetConfig(LakeConfig config)
    {
        var characteristic = await GetDeviceCharacteristic(LakeServiceGuids.LakeService, LakeServiceGuids.LakeConfigCharacteristic);
        if (characteristic is null)
        {
            return;
        }
        // Relies on the length recorded by GetConfig, so GetConfig should be called first; a null
        // buffer from the serializer means nothing is written.
        var buffer = LakeConfigUtils.TrySerializeLakeConfig(config, _configCharacteristicLength, _logger);
        if (buffer is null)
        {
            return;
        }
        await characteristic.WriteValueAsync(buffer, true);
    }

    public async Task<GaiaServiceComunication?> InitializeGaiaServiceComunication()
    {
        return _device is null ? null : await GaiaServiceComunication.Initialize(_device, _logger);
    }

    public async Task<bool> RunFirmwareUpdate(Action<FirmwareUpdateProgress>? onProgress = null)
    {
        if (_device is null || _firmwareProvider is null)
        {
            return false;
        }

        // Passes this instance, so the updater works through this device's own methods.
        return await GaiaFirmwareUpdater.UpdateFirmware(this, _firmwareProvider, onProgress, _logger);
    }

    /// <summary>
    /// The caller name is filled in by the compiler and is used for the error log and passed on to
    /// the device lookup.
    /// </summary>
    private async Task<ISLGattCharacteristic?> GetDeviceCharacteristic(Guid serviceId, Guid characteristicId, [CallerMemberName] string? caller = null)
    {
        if (_device is null)
        {
            _logger?.Error("Attempted to get characteristic \"{CharacteristicId}\" for {Caller} without connected device", characteristicId, caller);
            return null;
        }
        return await _device.GetCharacteristic(serviceId, characteristicId, caller);
    }
}
