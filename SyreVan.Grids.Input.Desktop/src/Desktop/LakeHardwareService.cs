using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Services;
using SyreVan.LakeLib.Abstraction;
using SyreVan.LakeLib.Model;

namespace SyreVan.Grids.Input.Desktop
{
    /// <summary>
    /// The Lorladex (Lake) Bluetooth switches over the Lake services (on Windows, SyreVan.LakeLib.Desktop's
    /// LakeServices): it starts the services' discovery and, while none is connected, connects the devices found; the
    /// switches are available while the services' current device is connected, and their input device turns that
    /// device's switch events into switch presses.
    /// </summary>
    public class LakeHardwareService : ILakeHardwareService
    {
        private readonly ILakeServices _lakeServices;

        public LakeHardwareService(ILakeServices lakeServices)
        {
            _lakeServices = lakeServices;
            _lakeServices.Discovered += (sender, e) => _ = ConnectDiscovered();
            _ = ConnectDiscovered();
        }

        public bool IsLakeHardwareAvailable => _lakeServices.CurrentLakeDevice?.IsConnected ?? false;

        /// <summary>
        /// Starts the discovery (GetLakeDevices does) and, while no device is connected, connects those found so far in turn until one connects.
        /// </summary>
        private async Task ConnectDiscovered()
        {
            foreach (var device in _lakeServices.GetLakeDevices())
            {
                if (IsLakeHardwareAvailable || await device.Connect())
                    return;
            }
        }

        public IInputDevice CreateLakeSwitches() => new LakeSwitchesDevice(_lakeServices);

        /// <summary>
        /// The two switch ports of whichever device is connected now; the switches of a device that goes are let go.
        /// </summary>
        private sealed class LakeSwitchesDevice : DisposableBase, IInputDevice
        {
            private const int SwitchCount = 2;

            private readonly object _lock = new object();
            private readonly ILakeServices _lakeServices;
            private readonly Switches _switches = new Switches(SwitchCount, isConnected: false);
            private ILakeSwitches _device;

            public LakeSwitchesDevice(ILakeServices lakeServices)
            {
                _lakeServices = lakeServices;
                AddDisposableEventHandler(h => lakeServices.ConnectedDeviceChanged += h, h => lakeServices.ConnectedDeviceChanged -= h, OnConnectedDeviceChanged);
                AddDisposeAction(() => Follow(null));
                Follow(lakeServices.CurrentLakeDevice);
            }

            public IEnumerable<IInputBehaviour> Behaviours
            {
                get { yield return _switches; }
            }

            private void OnConnectedDeviceChanged(object sender, EventArgs e) => Follow(_lakeServices.CurrentLakeDevice);

            private void Follow(ILakeDevice current)
            {
                var device = current != null && current.IsConnected ? current as ILakeSwitches : null;
                ILakeSwitches gone;
                lock (_lock)
                {
                    gone = _device != device ? _device : null;
                    if (gone != null)
                        gone.SwitchPressed -= OnSwitchPressed;
                    if (device != null && _device != device)
                        device.SwitchPressed += OnSwitchPressed;
                    _device = device;
                }

                if (gone != null)
                {
                    for (int i = 0; i < SwitchCount; i++)
                        _switches.OnUp(i, DateTime.Now);
                }
                _switches.IsConnected = device?.IsSwitchesConnected ?? false;
            }

            private void OnSwitchPressed(object sender, LakeSwitchEvent e)
            {
                if (e.IsPressed)
                    _switches.OnDown(e.SwitchId, DateTime.Now);
                else
                    _switches.OnUp(e.SwitchId, DateTime.Now);
            }
        }
    }
}
