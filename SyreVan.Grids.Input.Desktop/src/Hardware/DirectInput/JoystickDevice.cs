using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SharpDX.DirectInput;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;

namespace SyreVan.Grids.Input.Hardware.DirectInput
{
    /// <summary>
    /// The game controllers attached to the computer, as one device: their buttons are its switches, their
    /// sticks its axes (from -1 to 1). Controllers are looked for while the device lives, so one plugged in
    /// later joins; a controller that goes away leaves (see <see cref="DirectInputDevice"/>).
    /// </summary>
    public class JoystickDevice : DisposableBase, IInputDevice
    {
        private static readonly TimeSpan AttachedDevicesInterval = TimeSpan.FromSeconds(1);

        private readonly global::SharpDX.DirectInput.DirectInput _directInput = new global::SharpDX.DirectInput.DirectInput();
        private readonly Dictionary<Guid, DirectInputDevice> _devices = new Dictionary<Guid, DirectInputDevice>();
        private readonly Dictionary<Guid, JoystickState> _states = new Dictionary<Guid, JoystickState>();
        private readonly AutoResetEvent _notification = new AutoResetEvent(false);
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        private readonly Switches _switches = new Switches(SwitchAdapter.MaxSwitchCount, isConnected: false);
        private readonly Axes _axes = new Axes();

        public JoystickDevice()
        {
            Task.Factory.StartNew(Read, TaskCreationOptions.LongRunning);
            // The reading ends on its own thread, which may be handing an event to the UI thread now.
            AddDisposeAction(() =>
            {
                _cancellation.Cancel();
                _notification.Set();
            });
        }

        public IEnumerable<IInputBehaviour> Behaviours
        {
            get
            {
                yield return _switches;
                yield return _axes;
            }
        }

        private void Read()
        {
            while (!_cancellation.IsCancellationRequested)
            {
                try
                {
                    AddAttachedDevices();
                    _notification.WaitOne(AttachedDevicesInterval);
                    foreach (var device in _devices.ToList())
                    {
                        ReadState(device.Key, device.Value);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error($"Failed to read the joysticks - {ex}");
                }
            }

            foreach (var device in _devices.Values.ToList())
            {
                device.Dispose();
            }
            _directInput.Dispose();
        }

        private void AddAttachedDevices()
        {
            foreach (var instance in _directInput.GetDevices(DeviceClass.GameControl, DeviceEnumerationFlags.AttachedOnly))
            {
                if (!_devices.ContainsKey(instance.InstanceGuid))
                {
                    Logger.Instance.Info($"Joystick attached: {instance.ProductName}");
                    _devices[instance.InstanceGuid] = new DirectInputDevice(_directInput, _notification, instance.InstanceGuid, _devices, _switches);
                    _switches.IsConnected = true;
                }
            }
        }

        private void ReadState(Guid guid, DirectInputDevice device)
        {
            var state = device.GetCurrentState();
            _states.TryGetValue(guid, out var previous);
            if (state == null)
            {
                // The device has gone and removed itself: its pressed buttons are let go.
                _states.Remove(guid);
                state = new JoystickState();
            }
            else
            {
                _states[guid] = state;
            }

            var now = DateTime.Now;
            for (int i = 0; i < _switches.SwitchCount; i++)
            {
                bool wasDown = previous?.Buttons[i] ?? false;
                if (state.Buttons[i] && !wasDown)
                {
                    _switches.OnDown(i, now);
                }
                else if (!state.Buttons[i] && wasDown)
                {
                    _switches.OnUp(i, now);
                }
            }

            if (_states.ContainsKey(guid) && (previous == null || previous.X != state.X || previous.Y != state.Y))
            {
                _axes.OnPositionChanged(device.NormaliseAxis(ObjectGuid.XAxis, state.X), device.NormaliseAxis(ObjectGuid.YAxis, state.Y), now);
            }
        }
    }
}
