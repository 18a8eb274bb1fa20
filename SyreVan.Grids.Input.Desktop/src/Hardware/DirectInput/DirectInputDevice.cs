/*
 * Wraps one DirectInput joystick so its state can be polled and its axis values scaled. The
 * constructor opens the device, picks absolute axis mode if it has any absolute axes and relative
 * mode otherwise, records the range of each axis of that kind, registers the shared wait handle
 * for notifications and acquires the device. When polling fails, or the device never opened, the
 * wrapper disposes itself. Disposing removes its entry from the caller's shared device dictionary
 * and recomputes the switches' connected flag.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SharpDX.DirectInput;
using SyreVan.Logging;

namespace SyreVan.Grids.Input.Hardware.DirectInput
{
    public class DirectInputDevice : IDisposable
    {
        /// <summary>
        /// Raw value range per axis, keyed by the axis ObjectType GUID and filled only in the
        /// constructor.
        /// </summary>
        private readonly Dictionary<Guid, global::SharpDX.DirectInput.InputRange> _axisKeyAndRange = new Dictionary<Guid, global::SharpDX.DirectInput.InputRange>();
        private readonly Guid _guid;
        private readonly Joystick _device;
        private readonly Switches _switches;
        /// <summary>
        /// Dictionary shared with the caller that holds every open device; Dispose removes this
        /// device's own entry from it.
        /// </summary>
        private readonly Dictionary<Guid, DirectInputDevice> _devices;

        public DirectInputDevice(global::SharpDX.DirectInput.DirectInput directInput, System.Threading.WaitHandle onNotification, Guid guid, Dictionary<Guid, DirectInputDevice> devices, Switches switches)
        {
            _guid = guid;
            _devices = devices;
            _switches = switches;
            try
            {
                _device = new Joystick(directInput, guid);
                DeviceObjectTypeFlags flags;
                // Relative axes are used only when the device reports no absolute axis, and only
                // axes of the chosen kind get a recorded range.
                if (_device.GetObjects(DeviceObjectTypeFlags.AbsoluteAxis).Count > 0)
                {
                    _device.Properties.AxisMode = DeviceAxisMode.Absolute;
                    flags = DeviceObjectTypeFlags.AbsoluteAxis;
                }
                else
                {
                    _device.Properties.AxisMode = DeviceAxisMode.Relative;
                    flags = DeviceObjectTypeFlags.RelativeAxis;
                }

                foreach (var axis in _device.GetObjects(flags))
                {
                    _axisKeyAndRange[axis.ObjectType] = _device.GetObjectPropertiesById(axis.ObjectId).Range;
                }

                _device.SetNotification(onNotification);
                _device.Acquire();
            }
            catch (Exception ex)
            {
                // If the Joystick constructor itself throws, _device stays null and the first
                // GetCurrentState call disposes this wrapper.
                Logger.Instance.WarnFormat("Error connecting Joystick {0}: {1}", guid, ex);
            }// device has gone away?
        }

        /// <summary>
        /// Returns null after disposing when there is no device or the read throws, so callers must
        /// treat null as a lost device.
        /// </summary>
        public JoystickState GetCurrentState()
        {
            try
            {
                if (_device != null)
                {
                    return _device.GetCurrentState();
                }
            }
            catch { }// device has gone away?

            // remove the device.
            Dispose();

            return null;
        }

        public double NormaliseAxis(Guid axisGuid, double value)
        {
            _axisKeyAndRange.TryGetValue(axisGuid, out var range);
            // Maps the recorded range onto -1 to 1; with a range of 0 to 65535, a value of 0 gives
            // -1, 65535 gives 1 and 32767.5 gives 0.
            return 2 * (value - range.Minimum) / (range.Maximum - range.Minimum) - 1;
        }

        public void Dispose()
        {
            if (_device != null)
            {
                try
                {
                    // Unacquire errors are swallowed so the device is still disposed and removed
                    // from the shared dictionary.
                    _device.Unacquire();
                }
                catch { }

                _device.Dispose();
            }

            _devices.Remove(_guid);
            // Connected stays true while any other device remains in the shared dictionary.
            _switches.IsConnected = _devices.Count != 0;
        }
    }
}
