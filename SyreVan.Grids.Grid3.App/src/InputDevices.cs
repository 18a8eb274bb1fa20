using System;
using System.Collections.Generic;
using System.Threading;
using SyreVan.Common;
using SyreVan.EyeGaze.Device;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Input;
using SyreVan.Grids.Input.Desktop;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.App
{
    /// <summary>
    /// The computer's input devices as the program's input layer asks for them (SyreVan.Grids.Input.Desktop's devices, over the computer's settings as they
    /// are now), with the touch screen of the program's window, which the window taps where it is touched (the headless window: where
    /// a typed line points), and the mouse, whose pointer is where the desktop's mouse pointer is.
    /// </summary>
    public sealed class InputDevices : IInputDeviceFactory
    {
        private TouchDevice _touchScreen;

        private static InputDeviceFactory Devices => new InputDeviceFactory(GridApp.ComputerSettings.AccessDevicesSettings);

        /// <summary>
        /// Touches the screen at the point and lifts the finger, as the window's touch screen reports a tap (on the UI thread); false
        /// when no input layer takes the screen's touches.
        /// </summary>
        public bool Tap(Point point)
        {
            var touch = _touchScreen;
            if (touch == null || touch.IsDisposed)
                return false;
            touch.Screen.OnMove(point, DateTime.Now, CancellationToken.None);
            touch.Finger.OnDown(0, DateTime.Now);
            touch.Finger.OnUp(0, DateTime.Now);
            return true;
        }

        public IInputDevice CreateTouchDevice() => _touchScreen = new TouchDevice();

        public IInputDevice CreateJoystickDevice() => Devices.CreateJoystickDevice();

        public IInputDevice CreateKeyboardDevice(DisablingTokenSource disablingTokenSource) => Devices.CreateKeyboardDevice(disablingTokenSource);

        public IInputDevice CreateMouseDevice(InputManager inputManager) =>
            new MouseDevice((ComputerControlImplementation)ServiceContainer.GlobalInstance.GetService<IComputerControlImplementation>());

        public IInputDevice CreateGlobalMouseDevice() => Devices.CreateGlobalMouseDevice();

        public IInputDevice CreateSensoryDevice() => Devices.CreateSensoryDevice();

        public IInputDevice CreateEyeGazeDevice(IEyeGazeSettings eyeGazeAccessMethod, ITargetProvider targetProvider, ITimerFactory timerFactory) =>
            Devices.CreateEyeGazeDevice(eyeGazeAccessMethod, targetProvider, timerFactory);

        public IVoiceRecognitionDevice CreateVoiceRecognitionDevice(ITargetProvider targetProvider, IRestStateService restStateService, VoiceRecognitionAccessMethod settings) =>
            Devices.CreateVoiceRecognitionDevice(targetProvider, restStateService, settings);

        public IGridPadAccessibleHardware CreateGridPadAccessibleHardware(AccessibleButtonConfig accessibleButtonConfig) =>
            Devices.CreateGridPadAccessibleHardware(accessibleButtonConfig);

        /// <summary>The mouse: its pointer, which follows the desktop's mouse pointer, and its three buttons.</summary>
        private sealed class MouseDevice : IInputDevice
        {
            private readonly ComputerControlImplementation _desktop;

            public MouseDevice(ComputerControlImplementation desktop)
            {
                _desktop = desktop;
                _desktop.MousePointerMoved += OnMoved;
            }

            public Screen Pointer { get; } = new Screen();

            public Switches Buttons { get; } = new Switches(3);

            public IEnumerable<IInputBehaviour> Behaviours => new IInputBehaviour[] { Pointer, Buttons };

            private void OnMoved(object sender, Int32Point point) => Pointer.OnMove(new Point(point.X, point.Y), DateTime.Now, CancellationToken.None);

            public void Dispose() => _desktop.MousePointerMoved -= OnMoved;
        }

        /// <summary>The window's touch screen: where it is touched, and the one finger.</summary>
        private sealed class TouchDevice : IInputDevice
        {
            public Screen Screen { get; } = new Screen();

            public Switches Finger { get; } = new Switches(1);

            public bool IsDisposed { get; private set; }

            public IEnumerable<IInputBehaviour> Behaviours => new IInputBehaviour[] { Screen, Finger };

            public void Dispose() => IsDisposed = true;
        }
    }
}
