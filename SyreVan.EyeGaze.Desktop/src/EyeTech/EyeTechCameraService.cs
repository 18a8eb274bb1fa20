/*
 * Adapts the EyeTech tracker to the app's generic eye gaze camera service. CreateCameraInternal
 * turns the user's eye gaze settings into an EyeTechSettings object, stores it on the one
 * EyeTechDevice this service owns, and gives that device its light state and calibration file
 * paths. It then wraps the device with a calibrator, a monitor and a blink detector in an
 * EyeGazeCamera and starts polling. The remaining members report what the EyeTech supports,
 * forward firmware events and updates to the same device, and stop it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Desktop.EyeTech
{
    public class EyeTechCameraService : EyeGazeCameraServiceBase, IAutoDetectable, IFirmwareDetector
    {
        /// <summary>
        /// Created once in the constructor and reused by every CreateCameraInternal call, so later
        /// settings replace earlier ones on the same device object.
        /// </summary>
        private readonly EyeTechDevice _device;

        public override bool SupportsLightsControl => true;

        public override TimeSpan TakeLastFrameTime => TimeSpan.FromMilliseconds(300);

        public EyeTechCameraService(IHardwareEvents hardwareEvents)
            : base(hardwareEvents)
        {
            _device = new EyeTechDevice();
        }

        protected override EyeGazeCamera CreateCameraInternal(IEyeGazeSettings eyeGazeAccessMethod,
            bool isComputerControl)
        {
            // Settings, light state and both paths must be on the device before Start, because
            // Connect and OnSuccessfulConnectionInternal read them when the device connects later.
            var settings = new EyeTechSettings();

            settings.EyesToUse = ConvertEyeEnum(eyeGazeAccessMethod.SelectedEyeType);
            settings.Smoothing = ConvertSmoothing(eyeGazeAccessMethod.Smoothing);
            settings.MonitoDownScale = 4;

            _device.Settings = settings;

            _device.InitialLightState = eyeGazeAccessMethod.LightsEnabled;

            // Both calibration files live in the stored calibrations folder: the .cal path is the
            // base template, and the .xml path holds custom calibration points.
            _device.LastCalibrationDataPath = Path.Combine(eyeGazeAccessMethod.GetStoredCalibrationsFolder(),
                "EyeTech Calibration.cal");
            _device.CustomCalibrationPath = Path.Combine(eyeGazeAccessMethod.GetStoredCalibrationsFolder(),
                "EyeTech Custom Calibration.xml");

            // If the device is already connected, the lights and calibration are applied now,
            // because the connect steps that would otherwise apply them have already run.
            if (_device.Status == EyeGazeDeviceStatus.Connected)
            {
                _device.SetLightsStatus(eyeGazeAccessMethod.LightsEnabled);
                _device.LoadLastCalibration();
            }

            var calibrator = new EyeTechCalibrator(_device, eyeGazeAccessMethod);
            var monitor = new EyeTechMonitor(_device);
            var blinkDetector = CreateGenericBlinkDetector(eyeGazeAccessMethod);

            var camera = new EyeGazeCamera(_device, calibrator, monitor, blinkDetector, _hardwareEvents);

            // Started only after the camera is built, so the first frames have a camera to go to.
            _device.Start();

            return camera;
        }

        public override void StopService()
        {
            _device.Stop(true);
        }

        public override void RunFirmwareUpdate(string firmwarePath)
        {
            EyeTechFirmwareUpdate.Run(firmwarePath, _device);
        }

        public override IEnumerable<EyeGazeCalibrationSpeed> GetSupportedCalibrationSpeeds(
            bool isManufacturerCalibration)
        {
            // Manufacturer calibration offers no speed choices, so callers get an empty list;
            // custom calibration gets every speed from the base class.
            if (isManufacturerCalibration)
            {
                return Enumerable.Empty<EyeGazeCalibrationSpeed>();
            }

            return AllCalibrationSpeeds;
        }

        public override IEnumerable<EyeGazeCalibrationPattern> SupportedCalibrationPatterns
        {
            get
            {
                yield return EyeGazeCalibrationPattern.Single;
                yield return EyeGazeCalibrationPattern.Two;
                yield return EyeGazeCalibrationPattern.Five;
                yield return EyeGazeCalibrationPattern.Nine;
                yield return EyeGazeCalibrationPattern.Sixteen;
            }
        }

        /// <summary>
        /// Also used by EyeTechDevice.SetTrackingType, so the same mapping applies at creation and
        /// at run time. Both, and any other value, become LEFT_OR_RIGHT.
        /// </summary>
        internal static QLDeviceEyesToUse ConvertEyeEnum(EyeGazeEyeType eyeType)
        {
            switch (eyeType)
            {
                case EyeGazeEyeType.Left:
                    return QLDeviceEyesToUse.QL_DEVICE_EYES_TO_USE_LEFT;
                case EyeGazeEyeType.Right:
                    return QLDeviceEyesToUse.QL_DEVICE_EYES_TO_USE_RIGHT;
                default:
                    return QLDeviceEyesToUse.QL_DEVICE_EYES_TO_USE_LEFT_OR_RIGHT;
            }
        }

        public override IEnumerable<EyeGazeEyeType> SupportedEyeTypes
        {
            get
            {
                yield return EyeGazeEyeType.Both;
                yield return EyeGazeEyeType.Left;
                yield return EyeGazeEyeType.Right;
            }
        }

        public override IEnumerable<EyeGazeCalibrationDisplay> SupportedCalibrationDisplays => CustomCalibrationDisplays;

        /// <summary>
        /// Subscribers attach straight to the device's event, which fires after each successful
        /// connection whose model name holds a four-part version.
        /// </summary>
        public event EventHandler<FirmwareEventArgs> FirmwareDetected
        {
            add { _device.FirmwareDetected += value; }
            remove { _device.FirmwareDetected -= value; }
        }

        /// <summary>
        /// Maps the generic smoothing level to a number for EyeTechSettings: None 0, Low 35, High
        /// 85, Max 100. Medium and any value not listed get EyeTechSettings.DefaultSmoothing.
        /// </summary>
        private int ConvertSmoothing(EyeGazeSmoothing smoothing)
        {
            switch (smoothing)
            {
                case EyeGazeSmoothing.None:
                    return 0;
                case EyeGazeSmoothing.Low:
                    return 35;
                case EyeGazeSmoothing.Medium:
                    return EyeTechSettings.DefaultSmoothing;
                case EyeGazeSmoothing.High:
                    return 85;
                case EyeGazeSmoothing.Max:
                    return 100;
                default:
                    return EyeTechSettings.DefaultSmoothing;
            }
        }

        /// <summary>
        /// Asks the wrapper directly and does not depend on whether this service's device is
        /// connected.
        /// </summary>
        public bool IsAvailable()
        {
            return EyeTechWrapper.IsDeviceDetected();
        }
    }
}
