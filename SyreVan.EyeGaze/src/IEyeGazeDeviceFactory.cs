/*
 * Most members are queries keyed by an EyeGazeCameraType, so a caller can learn what a camera type
 * offers without creating a camera. Creation, cleanup, settings, calibration and last-calibration
 * lookups instead take an IEyeGazeSettings. Monitor view models are built either from a flag alone
 * or from a given monitor and its display options. Firmware has an awaitable update call and an
 * event for the versions that are detected.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze
{
    /// <summary>
    /// The program's eye gaze service: creates cameras for the user's eye gaze settings, tells what each camera type
    /// supports, and runs calibrations and monitors over them.
    /// </summary>
    public interface IEyeGazeDeviceFactory
    {
        /// <summary>
        /// The cameras this service holds now, as distinct from the camera types it can handle.
        /// </summary>
        IEnumerable<IEyeGazeCamera> CurrentCameras { get; }
        IEnumerable<EyeGazeCameraType> SupportedCameraTypes { get; }

        /// <summary>The bounds, in pixels, of the screen that eye gaze points are reported on.</summary>
        Int32Rect PrimaryMonitorBounds { get; }

        /// <summary>
        /// Whether the calibration is the manufacturer's is passed too, so one camera type can
        /// offer different speeds for each kind.
        /// </summary>
        IEnumerable<EyeGazeCalibrationSpeed> GetSupportedCalibrationSpeeds(EyeGazeCameraType cameraType, bool isManufacturerCalibration);
        IEnumerable<EyeGazeCalibrationPattern> GetSupportedCalibrationPatterns(EyeGazeCameraType cameraType);
        IEnumerable<EyeGazeCalibrationDisplay> GetSupportedCalibrationDisplays(EyeGazeCameraType cameraType);
        IEnumerable<EyeGazeEyeType> GetSupportedEyeTypes(EyeGazeCameraType cameraType);
        IEnumerable<EyeGazeSmoothing> GetSupportedSmoothingValues(EyeGazeCameraType cameraType);
        bool SupportsLightsControl(EyeGazeCameraType cameraType);
        bool GetSupportsAutoAcceptTargets(EyeGazeCameraType cameraType);
        bool SupportsReflectionReduction(EyeGazeCameraType cameraType);
        bool SupportsSettingIlluminationMode(EyeGazeCameraType cameraType);
        bool GetSupportsManufacturerComputerControl(EyeGazeCameraType cameraType);
        bool GetSupportsManufacturerCalibrationTargetSizes(EyeGazeCameraType cameraType);

        LastCalibrationInfo GetLastCalibrationInfo(IEyeGazeSettings settings);
        /// <summary>
        /// The parent view model is optional and defaults to null.
        /// </summary>
        IEyeGazeCalibrationProcess GetCalibrationProcess(bool isComputerControl, IEyeGazeSettings settings, ClosableViewModelBase parent = null);

        MonitorViewModelBase CreateMonitorViewModel(bool usePositioningGuideStyle);
        MonitorViewModelBase CreateMonitorViewModel(IEyeGazeMonitor eyeGazeMonitor, EyeGazeMonitorDisplayOptions options);
        /// <summary>
        /// Takes the monitor itself rather than a camera type, so the result follows what that
        /// monitor object implements.
        /// </summary>
        IEnumerable<EyeGazeMonitorType> GetAvailableMonitorImplementations(IEyeGazeMonitor eyeGazeMonitor);

        /// <summary>
        /// Awaitable; it takes the camera type and the path of the firmware file to apply.
        /// </summary>
        Task StartFirmwareUpdate(EyeGazeCameraType cameraType, string firmwarePath);
        event EventHandler<FirmwareEventArgs> FirmwareDetected;

        /// <summary>Hides the manufacturers' own monitor windows until the returned token is disposed.</summary>
        IDisposable HideAllAutoMonitors();

        /// <summary>
        /// Returns a duration for the given camera type.
        /// </summary>
        TimeSpan GetTakeLastFrameTime(EyeGazeCameraType cameraType);
        void SetLicence(EyeGazeCameraType cameraType, string licence);
        void ApplySettings(IEyeGazeSettings settings);
        /// <summary>
        /// Awaitable; it yields the camera types that are found, not camera objects.
        /// </summary>
        Task<IEnumerable<EyeGazeCameraType>> AutoDetectCameras();
        /// <summary>
        /// isComputerControl defaults to false, so callers that omit it get the ordinary camera.
        /// </summary>
        IEyeGazeCamera CreateEyeGazeDevice(IEyeGazeSettings eyeGazeAccessMethod, bool isComputerControl = false);
        /// <summary>
        /// Takes the same settings type that CreateEyeGazeDevice is given.
        /// </summary>
        void CleanUpCameras(IEyeGazeSettings eyeGazeAccessMethod);
    }
}
