/*
 * Wraps a Windows Bluetooth LE device behind the library's device interface and hands out service
 * and characteristic wrappers on request. Instances are made only through FromDeviceInfoAsync,
 * which resolves the device by id and wires the caller's callback to connection status changes.
 * GetCharacteristic chains into GetService and then into the service wrapper's own lookup, so a
 * failure at either stage yields null after an error is logged. The device object and the event
 * subscription are handed to the base class's AddDisposable and AddDisposableEventHandler, while
 * OnDispose releases the device's listed GATT services.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.LakeLib.Abstraction.Bluetooth;
using Serilog;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Foundation;

namespace SyreVan.LakeLib.Desktop.Bluetooth
{
    public class SLBluetoothLEDevice : DisposableBase, ISLBluetoothLEDevice
    {
        #region Fields

        private readonly ILogger _logger;
        private readonly BluetoothLEDevice _device;

        #endregion
        #region Properties

        /// <summary>
        /// Reads the device's connection status on each call; nothing is cached here.
        /// </summary>
        public bool IsConnected => _device.ConnectionStatus == BluetoothConnectionStatus.Connected;

        #endregion
        #region Construction

        /// <summary>
        /// Returns null instead of throwing when the platform cannot resolve the id, so callers
        /// must check the result before use.
        /// </summary>
        public static async Task<ISLBluetoothLEDevice> FromDeviceInfoAsync(SLBluetoothDeviceInfo deviceInfo, Action onConnectionStatusChanged, ILogger logger)
        {
            var device = await BluetoothLEDevice.FromIdAsync(deviceInfo.Id);
            if (device == null)
                return null;

            return new SLBluetoothLEDevice(device, onConnectionStatusChanged, logger);
        }

        private SLBluetoothLEDevice(BluetoothLEDevice device, Action onConnectionStatusChanged, ILogger logger)
        {
            _device = AddDisposable(device);
            _logger = logger;
            // The callback gets no sender or arguments, only word that the status changed, after
            // which it can read IsConnected. Both the subscribe and unsubscribe delegates are
            // passed so the handler can be detached later.
            AddDisposableEventHandler<TypedEventHandler<BluetoothLEDevice, object>>(h => _device.ConnectionStatusChanged += h,
                                                                                    h => _device.ConnectionStatusChanged -= h, 
                                                                                    (s, e) => onConnectionStatusChanged());
        }

        #endregion
        #region Methods

        public async Task<ushort> GetMaxPduSize()
        {
            using var session = await GattSession.FromDeviceIdAsync(_device.BluetoothDeviceId);
            // When no GATT session can be opened the method returns 64 rather than failing; the
            // session is disposed on return through the using declaration.
            if (session == null)
                return 64;

            return session.MaxPduSize;
        }

        public async Task<List<ISLBluetoothService>> GetServices([CallerMemberName] string caller = null)
        {
            // Uncached mode makes the platform read the services from the device instead of from
            // its cache.
            var result = await _device.GetGattServicesAsync(BluetoothCacheMode.Uncached);

            return result.Services
                        .Select(s => new SLBluetoothService(s, _logger))
                        .OfType<ISLBluetoothService>()
                        .ToList();
        }

        public async Task<ISLBluetoothService> GetService(Guid serviceId, [CallerMemberName] string caller = null)
        {
            // Services the device object already lists are searched first; the UUID-specific query
            // to the device runs only on a miss.
            var service = _device.GattServices.FirstOrDefault(s => s.Uuid == serviceId);
            if (service == null)
            {
                var result = await _device.GetGattServicesForUuidAsync(serviceId);
                service = result.Services.FirstOrDefault();
                // A non-success status and an empty service list both count as failure; the log
                // records the compiler-filled caller name with the status and protocol error.
                if (result.Status != GattCommunicationStatus.Success || service == null)
                {
                    _logger.Error("Failed to find gaia service for {Caller}, status:{Status}, error:{Error}", caller, result.Status, result.ProtocolError);
                    return null;
                }
            }

            return new SLBluetoothService(service, _logger);
        }

        public async Task<ISLGattCharacteristic> GetCharacteristic(Guid serviceId, Guid characteristicId, [CallerMemberName] string caller = null)
        {
            var service = await GetService(serviceId, caller);
            if (service != null)
                return await service.GetCharacteristic(characteristicId, caller);

            return null;
        }

        protected override void OnDispose()
        {
            try
            {
                // Disposes each service the device currently lists; a FileNotFoundException raised
                // here is swallowed so disposal can go on.
                foreach (var service in _device.GattServices)
                    service.Dispose();
            }
            catch (FileNotFoundException)
            {
            }
        }

        #endregion
    }
}
