/*
 * Tracks Lake devices found over Bluetooth LE and reports which one is connected. GetLakeDevices
 * triggers initialization lazily. Initialization starts a background query for paired devices
 * exposing the Lake GATT service, and starts an active advertisement watcher. Advertisements
 * carrying all required service UUIDs push their address onto a queue, which a single background
 * task drains. That task resolves each address to a device and adds it when its id is new. Both
 * paths share the device list under one lock and raise Discovered after each addition, while each
 * LakeDevice reports connection changes back through a callback that sets CurrentLakeDevice.
 */
using SyreVan.LakeLib.Abstraction;
using SyreVan.LakeLib.Desktop.Bluetooth;
using SyreVan.LakeLib.Model;
using SyreVan.LakeLib.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;

namespace SyreVan.LakeLib.Desktop.Services
{
    public class LakeServices : ILakeServices, IRequiresInitialization
    {
        /// <summary>
        /// Guards _devices, _discoveryQueue and _discoveryProcessingTask. These are touched from
        /// watcher callbacks, the paired-device query and the queue task, which can run on
        /// different threads.
        /// </summary>
        private readonly object _lock = new object();
        private readonly Serilog.ILogger _logger;

        private readonly List<ILakeDevice> _devices = [];
        private readonly IFirmwareProvider _firmwareProvider;

        public event EventHandler? Discovered = null;
        public event EventHandler? ConnectedDeviceChanged = null;

        public ILakeDevice? CurrentLakeDevice { get; private set; }


        /// <summary>
        /// Bluetooth addresses waiting to be resolved. OnDeviceDetected fills it and
        /// ProcessDiscoveryQueue empties it.
        /// </summary>
        private readonly Queue<ulong> _discoveryQueue = [];
        /// <summary>
        /// The running drain task, or null when none is running. GetNextAddressToProcess resets it
        /// to null when it finds the queue empty, so the next matching advertisement starts a new
        /// task.
        /// </summary>
        private Task? _discoveryProcessingTask = null;
        private readonly BluetoothLEAdvertisementWatcher _bluetoothWatcher;


        public LakeServices(IFirmwareProvider firmwareProvider, Serilog.ILogger logger)
        {
            _logger = logger;
            _firmwareProvider = firmwareProvider;
            // Active scanning asks advertisers for scan responses, which can carry service UUIDs
            // that the primary advertisement lacks.
            _bluetoothWatcher = new BluetoothLEAdvertisementWatcher
            {
                ScanningMode = BluetoothLEScanningMode.Active
            };
            _bluetoothWatcher.Stopped += (BluetoothLEAdvertisementWatcher s, BluetoothLEAdvertisementWatcherStoppedEventArgs e) =>
            {
                _logger.Error("Bluetooth watcher stopped status:{Error}", e.Error);
            };
            _bluetoothWatcher.Received += OnDeviceDetected;
        }

        #region ILakeServices implementation
        /// <summary>
        /// Calls Initialize on every call, and Initialize returns early once the watcher is
        /// started. The copy is taken under the lock, so callers can enumerate it while discovery
        /// keeps adding devices.
        /// </summary>
        IEnumerable<ILakeDevice> ILakeServices.GetLakeDevices()
        {
            ((IRequiresInitialization)this).Initialize();

            lock (_lock)
            {
                return [.. _devices];
            }
        }

        #endregion

        #region IRequiresInitialization implementation
        void IRequiresInitialization.Initialize()
        {
            try
            {
                if (_bluetoothWatcher.Status == BluetoothLEAdvertisementWatcherStatus.Started)
                {
                    return;
                }

                // The paired-device query runs fire-and-forget, and its faults are only logged
                // through the continuation. It is launched again on any call where the watcher is
                // not in the Started state.
                _ = Task.Run(GetPairedDevices).ContinueWith(t => _logger.Error(t.Exception, "LakeServices paired device query error - {Ex}", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
                _bluetoothWatcher.Start();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "LakeServices.Initialize error - {Ex}", ex);
            }
        }
        #endregion

        #region Device discovery and creation
        private async Task GetPairedDevices()
        {
            string selector = GattDeviceService.GetDeviceSelectorFromUuid(LakeServiceGuids.LakeService);
            var deviceInfos = await DeviceInformation.FindAllAsync(selector);
            foreach (var deviceInfo in deviceInfos)
            {
                // Each native device is disposed at the end of its iteration. Only the name-and-id
                // record from ToImmutableDeviceInfo is handed to LakeDevice.
                using var device = await BluetoothLEDevice.FromIdAsync(deviceInfo.Id);
                if (device == null)
                {
                    _logger.Error("Failed to get device info for id:{Id}", deviceInfo.Id);
                    continue;
                }

                lock (_lock)
                {
                    // Deduplicates by device id, because the advertisement path may already have
                    // added the same device.
                    if (_devices.Any(d => d.Id == device.DeviceInformation.Id))
                    {
                        continue;
                    }

                    _devices.Add(new LakeDevice(device.DeviceInformation.ToImmutableDeviceInfo(), OnLakeDeviceConnectionCallback, _logger, _firmwareProvider));
                }

                // Raised after the lock is released, so handlers run without holding it.
                Discovered?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnDeviceDetected(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementReceivedEventArgs args)
        {
            //only process entries advertising the lake services
            if (!LakeServiceGuids.RequiredAdvertisedServices.All(args.Advertisement.ServiceUuids.Contains))
            {
                return;
            }

            lock (_lock)
            {
                _discoveryQueue.Enqueue(args.BluetoothAddress);

                if (_discoveryQueue.Any())
                {
                    // Starts a drain task only when none is running. GetNextAddressToProcess
                    // clears this field under the same lock. So an address enqueued while the task
                    // is finishing is either dequeued by that task or starts a new one.
                    if (_discoveryProcessingTask == null || _discoveryProcessingTask.IsCompleted)
                    {
                        _discoveryProcessingTask = Task.Run(ProcessDiscoveryQueue);
                    }
                }
            }
        }

        private async Task ProcessDiscoveryQueue()
        {
            try
            {
                // Loops until the queue is empty. Repeated advertisements can queue the same
                // address many times, and the id check below drops the repeats.
                while (GetNextAddressToProcess(out ulong address))
                {
                    try
                    {
                        // A null device is logged and skipped. The inner catch keeps one failing
                        // address from ending the loop for the addresses queued behind it.
                        using var device = await BluetoothLEDevice.FromBluetoothAddressAsync(address);
                        if (device == null)
                        {
                            _logger.Error("Failed to get device info for address:{Address}", address);
                            continue;
                        }

                        lock (_lock)
                        {
                            //if Lake device has already been discoored, skip
                            if (_devices.Any(d => d.Id == device.DeviceInformation.Id))
                            {
                                continue;
                            }

                            _devices.Add(new LakeDevice(device.DeviceInformation.ToImmutableDeviceInfo(), OnLakeDeviceConnectionCallback, _logger, _firmwareProvider));
                        }

                        Discovered?.Invoke(this, EventArgs.Empty);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex, "Processing discovered bluetooth device error - {Ex}", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Bluetooth device discovery error - {Ex}", ex);
            }
        }

        /// <summary>
        /// The dequeue and the reset of _discoveryProcessingTask happen in one lock.
        /// OnDeviceDetected therefore never sees a task that has already decided to stop as still
        /// running.
        /// </summary>
        private bool GetNextAddressToProcess(out ulong address)
        {
            lock (_lock)
            {
                if (_discoveryQueue.TryDequeue(out address))
                {
                    return true;
                }
                _discoveryProcessingTask = null;
            }
            return false;
        }
        #endregion
        #region Callbacks

        /// <summary>
        /// CurrentLakeDevice follows whichever device last reported a change. It becomes that
        /// device when it is connected and null otherwise, and ConnectedDeviceChanged is raised in
        /// both cases.
        /// </summary>
        private void OnLakeDeviceConnectionCallback(LakeDevice device)
        {
            CurrentLakeDevice = device.IsConnected ? device : null;

            ConnectedDeviceChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}
