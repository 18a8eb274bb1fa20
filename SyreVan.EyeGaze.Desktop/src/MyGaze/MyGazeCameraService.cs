/*
 * Builds EyeGazeCamera instances for the MyGaze tracker around one device created in the
 * constructor. Each CreateCameraInternal applies smoothing and eye type to that device and starts
 * it, then reuses the calibrator and monitor if they already exist, so repeated calls share them.
 * StopService disposes and clears the monitor, so the next create builds a new one, and stops the
 * device, waiting until it has finished; the calibrator is kept. The remaining members tell the
 * app which speeds, patterns, eye types, displays and smoothing levels to offer, and availability
 * comes from a USB scan.
 */
namespace SyreVan.EyeGaze.Desktop.MyGaze;

using System.Collections.Generic;
using System.Linq;

using SyreVan.EyeGaze.Device;

public class MyGazeCameraService : EyeGazeCameraServiceBase, IAutoDetectable
    {
        /// <summary>
        /// Created once and shared by every camera, calibrator and monitor this service builds.
        /// </summary>
        private MyGazeDevice _device;
        private MyGazeMonitor _monitor;
        private MyGazeCalibrator _calibrator;

        public MyGazeCameraService(IHardwareEvents hardwareEvents)
            : base(hardwareEvents)
        {
            _device = new MyGazeDevice();
         }

        protected override EyeGazeCamera CreateCameraInternal(IEyeGazeSettings eyeGazeAccessMethod, bool isComputerControl)
        {
            // Smoothing and eye type are set before Start.
            this.SetSmoothing(eyeGazeAccessMethod.Smoothing);
            this._device.SelectedEyeType = eyeGazeAccessMethod.SelectedEyeType;
            this._device.Start();

            // Created only on the first call. The calibrator is not cleared in StopService, so
            // later cameras get the same instance.
            if (_calibrator == null)
            {
                _calibrator = new MyGazeCalibrator(_device);
            }

            if (_monitor == null)
            {
                _monitor = new MyGazeMonitor(_device);
            }
            
                return new EyeGazeCamera(
                    _device,
                    _calibrator,
                    _monitor,
                    CreateGenericBlinkDetector(eyeGazeAccessMethod),
                    this._hardwareEvents);
        }

        public override void StopService()
        {
            if (_monitor != null)
            {
                // Set to null after Dispose so that the next CreateCameraInternal makes a new
                // monitor instead of reusing a disposed one.
                _monitor.Dispose();
                _monitor = null;
            }

            _device.Stop(waitUntilFinished: true);
        }

    /// <summary>
    /// Ultra and Strong pick one of the two MyGaze smoothers, and every other value clears the
    /// smoother.
    /// </summary>
    private void SetSmoothing(EyeGazeSmoothing smoothing)
        {
            switch (smoothing)
            {
                case EyeGazeSmoothing.Ultra:
                    _device.Smoother = MyGazeSmoothing.CreateSuperSmoother();
                    break;
                case EyeGazeSmoothing.Strong:
                    _device.Smoother = MyGazeSmoothing.CreateExtraSmoother();
                    break;
                case EyeGazeSmoothing.Off:
                default:                    
                    _device.Smoother = null;
                    break;
            }
        }

        public override IEnumerable<SyreVan.EyeGaze.Calibration.EyeGazeCalibrationSpeed> GetSupportedCalibrationSpeeds(bool isManufacturerCalibration)
        {
            // Returns the same three speeds whatever isManufacturerCalibration is.
            return new List<SyreVan.EyeGaze.Calibration.EyeGazeCalibrationSpeed>
            {
                SyreVan.EyeGaze.Calibration.EyeGazeCalibrationSpeed.VerySlow,
                SyreVan.EyeGaze.Calibration.EyeGazeCalibrationSpeed.Normal,
                SyreVan.EyeGaze.Calibration.EyeGazeCalibrationSpeed.Fast
            };
        }

        public bool IsAvailable()
        {
            // Checks only the USB device list and does not start the device.
            return MyGazeConnectionHelper.IsUsbDeviceDetected();
        }

        public override IEnumerable<SyreVan.EyeGaze.Calibration.EyeGazeCalibrationPattern> SupportedCalibrationPatterns
        {
            get
            {
                yield return SyreVan.EyeGaze.Calibration.EyeGazeCalibrationPattern.One;
                yield return SyreVan.EyeGaze.Calibration.EyeGazeCalibrationPattern.Two;
                yield return SyreVan.EyeGaze.Calibration.EyeGazeCalibrationPattern.Five;
                yield return SyreVan.EyeGaze.Calibration.EyeGazeCalibrationPattern.Nine;
                yield return SyreVan.EyeGaze.Calibration.EyeGazeCalibrationPattern.Thirteen;                
                yield return SyreVan.EyeGaze.Calibration.EyeGazeCalibrationPattern.NineWide;
            }
        }

        public override IEnumerable<EyeGazeEyeType> SupportedEyeTypes
        {
            get
            {
                yield return EyeGazeEyeType.Average;
                yield return EyeGazeEyeType.Left;
                yield return EyeGazeEyeType.Right;
                yield return EyeGazeEyeType.LeftDominant;
                yield return EyeGazeEyeType.RightDominant;
            }
        }

        public override IEnumerable<SyreVan.EyeGaze.Calibration.EyeGazeCalibrationDisplay> SupportedCalibrationDisplays
        {
            get
            {
                // Offers both the custom and the manufacturer calibration displays.
                return CustomCalibrationDisplays.Concat(ManufacturerCalibrationDisplays);
            }
        }

        public override IEnumerable<EyeGazeSmoothing> SupportedSmoothing
        {
            get
            {
                // Medium is left out of the smoothing options.
                return AllSmoothingValues.Except(new[] { EyeGazeSmoothing.Medium });
            }
        }

        public override bool SupportsManufacturerCalibrationTargetSizes
        {
            get
            {
                return true;
            }
        }
    }
