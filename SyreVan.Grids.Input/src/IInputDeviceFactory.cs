/*
 * Creates each kind of input device the module uses, from joystick and keyboard to eye gaze and
 * voice recognition, and also the GridPad accessible hardware. Devices that need no arguments
 * stand alone. Others receive the context they depend on: a disabling token source, the input
 * manager, a target provider and timer factory, the rest state service, or settings for their
 * access method.
 */
using SyreVan.EyeGaze.Device;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;

namespace SyreVan.Grids.Input;

public interface IInputDeviceFactory
{
    IInputDevice CreateJoystickDevice();
    IInputDevice CreateKeyboardDevice(DisablingTokenSource disablingTokenSource);
    IInputDevice CreateMouseDevice(InputManager inputManager);
    IInputDevice CreateGlobalMouseDevice();
    IInputDevice CreateTouchDevice();
    IInputDevice CreateSensoryDevice();
    IInputDevice CreateEyeGazeDevice(IEyeGazeSettings eyeGazeAccessMethod, ITargetProvider targetProvider, ITimerFactory timerFactory);
    IVoiceRecognitionDevice CreateVoiceRecognitionDevice(ITargetProvider targetProvider, IRestStateService restStateService, VoiceRecognitionAccessMethod settings);
    IGridPadAccessibleHardware CreateGridPadAccessibleHardware(AccessibleButtonConfig accessibleButtonConfig);
}
