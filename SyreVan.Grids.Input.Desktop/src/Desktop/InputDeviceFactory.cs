using System.Collections.Generic;
using System.Threading.Tasks;
using SyreVan.EyeGaze.Device;
using SyreVan.Grids.Input.Desktop.Hardware.GridPad;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Hardware.DirectInput;
using SyreVan.Grids.Input.Hardware.Keyboard;
using SyreVan.Grids.Input.Hardware.VoiceRecognition;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Desktop
{
    /// <summary>
    /// The input devices of the computer, as the input profile asks for them: the game controllers, the
    /// keyboard, the eye tracker, the speech recogniser and the accessible buttons. The pointer and touches of
    /// the program's window, the mouse buttons and a third-party switch interface are devices whose input
    /// their own source hands on to the behaviours; none of them is driven here.
    /// </summary>
    public class InputDeviceFactory : IInputDeviceFactory
    {
        private readonly AccessDevicesSettings _accessDevicesSettings;

        public InputDeviceFactory(AccessDevicesSettings accessDevicesSettings)
        {
            _accessDevicesSettings = accessDevicesSettings;
        }

        public IInputDevice CreateJoystickDevice() => new JoystickDevice();

        public IInputDevice CreateKeyboardDevice(DisablingTokenSource disablingTokenSource) => new KeyboardDevice(disablingTokenSource);

        public IInputDevice CreateMouseDevice(InputManager inputManager) => new InputDevice(new Screen(), new Switches(3));

        public IInputDevice CreateGlobalMouseDevice() => new InputDevice(new Switches(3));

        public IInputDevice CreateTouchDevice() => new InputDevice(new Screen(), new Switches(1));

        public IInputDevice CreateSensoryDevice() => new InputDevice(new Switches(SwitchAdapter.MaxSwitchCount, isConnected: false));

        public IInputDevice CreateEyeGazeDevice(IEyeGazeSettings eyeGazeAccessMethod, ITargetProvider targetProvider, ITimerFactory timerFactory) =>
            new EyeGazeInputDevice(eyeGazeAccessMethod, targetProvider, timerFactory, _accessDevicesSettings.EyeGazeMonitorWakeTime);

        public IVoiceRecognitionDevice CreateVoiceRecognitionDevice(ITargetProvider targetProvider, IRestStateService restStateService, VoiceRecognitionAccessMethod settings) =>
            new VoiceRecognitionDevice(targetProvider, restStateService, settings);

        // Off the calling (UI) thread: the device's features are looked up asynchronously.
        public IGridPadAccessibleHardware CreateGridPadAccessibleHardware(AccessibleButtonConfig accessibleButtonConfig) =>
            Task.Run(() => GridPadAccessibleHardwareFactory.Create(accessibleButtonConfig)).GetAwaiter().GetResult();

        private sealed class InputDevice : IInputDevice
        {
            public InputDevice(params IInputBehaviour[] behaviours)
            {
                Behaviours = behaviours;
            }

            public IEnumerable<IInputBehaviour> Behaviours { get; }

            public void Dispose()
            {
            }
        }
    }
}
