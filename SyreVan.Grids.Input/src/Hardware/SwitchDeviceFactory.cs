/*
 * Creates at most one input device per switch adapter type and hands out its switch or axis
 * behaviour on request. Both public methods go through IsDeviceAvailable, which builds and caches
 * the device on first use. Later calls reuse the cached device, so keyboard mappings passed in a
 * later call for the keyboard adapter are not applied. Devices from the input device factory and
 * the lake service go through AddDisposable, so they live as long as this factory.
 */
using System;
using System.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Adapters;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Services;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;


namespace SyreVan.Grids.Input.Hardware
{
    public class SwitchDeviceFactory : DisposableBase
    {
        /// <summary>
        /// Keyed only by adapter type; a null device is never stored.
        /// </summary>
        private readonly Dictionary<SwitchAdapterType, IInputDevice> _devices = new Dictionary<SwitchAdapterType, IInputDevice>();
        private readonly IInputDeviceFactory _inputDeviceFactory;
        private readonly ILakeHardwareService _lakeHardwareService;
        private readonly DisablingTokenSource _disablingTokenSource;

        public SwitchDeviceFactory(IInputDeviceFactory inputDeviceFactory, ILakeHardwareService lakeHardwareService, DisablingTokenSource disablingTokenSource)
        {
            _inputDeviceFactory = inputDeviceFactory;
            _lakeHardwareService = lakeHardwareService;
            _disablingTokenSource = disablingTokenSource;
        }

        public Behaviours.ISwitches CreateSwitches(SwitchesAccessDevice switchesAccessDevice)
        {
            // Null when no device exists for the adapter, such as SwitchAdapterType.None; a device
            // that lacks the behaviour also yields null.
            if (!IsDeviceAvailable(switchesAccessDevice)) return null;
            return _devices[switchesAccessDevice.AdapterType].GetBehaviourOfType<Behaviours.ISwitches>();
        }

        public Behaviours.IAxes CreateAxes(SwitchesAccessDevice switchesAccessDevice)
        {
            if (!IsDeviceAvailable(switchesAccessDevice)) return null;
            return _devices[switchesAccessDevice.AdapterType].GetBehaviourOfType<Behaviours.IAxes>();
        }

        private bool IsDeviceAvailable(SwitchesAccessDevice switchesAccessDevice)
        {
            if (!_devices.ContainsKey(switchesAccessDevice.AdapterType))
            {
                var device = CreateSwitchesInternal(switchesAccessDevice);
                // Returning before caching lets a later call try to create the device again.
                if (device == null) return false;
                _devices[switchesAccessDevice.AdapterType] = device;
            }
            return true;
        }

        private IInputDevice CreateSwitchesInternal(SwitchesAccessDevice switchesAccessDevice)
        {
            switch (switchesAccessDevice.AdapterType)
            {
                case SwitchAdapterType.None:
                    return null;

                case SwitchAdapterType.Joystick:
                    return AddDisposable(_inputDeviceFactory.CreateJoystickDevice());

                case SwitchAdapterType.Keyboard:
                    // The inner keyboard device is registered for disposal and wrapped in an
                    // adaptor built with this call's keyboard mappings.
                    return new KeyboardToSwitchesInputDeviceAdaptor(AddDisposable(_inputDeviceFactory.CreateKeyboardDevice(_disablingTokenSource)), switchesAccessDevice.KeyboardMappings);

                case SwitchAdapterType.Mouse:
                    return AddDisposable(_inputDeviceFactory.CreateGlobalMouseDevice());

                case SwitchAdapterType.SensoryDevice:
                    return AddDisposable(_inputDeviceFactory.CreateSensoryDevice());

                case SwitchAdapterType.Touch:
                    return AddDisposable(_inputDeviceFactory.CreateTouchDevice());

                case SwitchAdapterType.Lake:
                    // Note: do not call Dispose on the LakeHardwareService.  It is a singleton.
                    return AddDisposable(_lakeHardwareService.CreateLakeSwitches());

                default:
                    // Any adapter type outside the listed cases throws.
                    throw new ArgumentOutOfRangeException("adapterType");
            }
        }
    }
}
