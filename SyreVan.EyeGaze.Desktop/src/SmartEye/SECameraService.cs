/*
 * Exposes the SmartEye tracker as a camera service. One SEDevice is shared by the monitor and
 * calibrator, so settings applied here reach all three. Creating a camera pushes the settings,
 * starts the device and wraps the shared objects, adding a blink detector only when blink
 * detection is enabled. Availability is answered from the device's running status before falling
 * back to installation and hardware checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Desktop.SmartEye
{
    public class SECameraService : EyeGazeCameraServiceBase, IAutoDetectable
    {
        readonly SEDevice _device;
        readonly SEMonitor _monitor;
        readonly SECalibrator _calibrator;

        /// <summary>
        /// Built once per service, so each camera this service creates uses the same device,
        /// monitor and calibrator instances.
        /// </summary>
        public SECameraService(IHardwareEvents hardwareEvents) : base(hardwareEvents)
        {
            _device = new SEDevice();
            _monitor = new SEMonitor(_device);
            _calibrator = new SECalibrator(_device);
        }

        protected override EyeGazeCamera CreateCameraInternal(IEyeGazeSettings settings, bool isComputerControl)
        {
            // Settings are applied before Start, so the device starts with them.
            _device.UpdateSettings(settings);

            _device.Start();

            // Null when blink detection is off. EyeGazeCamera receives it as given.
            var blinkDetector = settings.UseBlinkDetection ? CreateGenericBlinkDetector(settings) : null;

            return new EyeGazeCamera(_device, _calibrator, _monitor, blinkDetector, _hardwareEvents);
        }

        public override void StopService()
        {
            _device.Stop(true);
        }

        /// <summary>
        /// Every enum value is offered whatever the flag. SECalibrator.GetFixationTime maps the
        /// five speeds it lists.
        /// </summary>
        public override IEnumerable<EyeGazeCalibrationSpeed> GetSupportedCalibrationSpeeds(bool isManufacturerCalibration)
            => Enum.GetValues(typeof(EyeGazeCalibrationSpeed)).OfType<EyeGazeCalibrationSpeed>();

        public override IEnumerable<EyeGazeEyeType> SupportedEyeTypes => new[]
            {EyeGazeEyeType.Both, EyeGazeEyeType.LeftEyePreferred, EyeGazeEyeType.RightEyePreferred};

        public override IEnumerable<EyeGazeCalibrationDisplay> SupportedCalibrationDisplays
            => CustomCalibrationDisplays;

        public override bool SupportsReflectionReduction => true;

        public override bool SupportsSettingIlluminationMode => _device.SupportsSettingIlluminationMode();

        public override void ApplySettings(IEyeGazeSettings settings)
        {
            _device.UpdateSettings(settings);
        }

        public override IEnumerable<EyeGazeCalibrationPattern> SupportedCalibrationPatterns
        {
            get
            {
                // Yielded lazily, so each enumeration produces the same five patterns in this
                // order.
                yield return EyeGazeCalibrationPattern.EdgeInset;
                yield return EyeGazeCalibrationPattern.FourCorner;
                yield return EyeGazeCalibrationPattern.ThreeCorner;
                yield return EyeGazeCalibrationPattern.FourPlusCentre;
                yield return EyeGazeCalibrationPattern.ThreeCornerPlusCentre;
            }
        }

        #region IAutoDetectable
        bool IAutoDetectable.IsAvailable()
        {
            // NOTE - AccessoryManager.Connected is painfully slow and returns its value when 
            // SE | Tracker Setup is connected rather than Helm. We can use the SEDevice status 
            // to instead verify if we have a Start Request.
            if (_device.Status == EyeGazeDeviceStatus.Running)
                return true;

            // Both checks run only when the device is not already running, and the out value is
            // discarded.
            return SEWrapper.IsSmartEyeSoftwareInstalled(out _) &&
                    SEWrapper.IsDeviceDetected();
        }
        #endregion
    }
}
