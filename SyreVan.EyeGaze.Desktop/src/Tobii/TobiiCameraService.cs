/*
 * Assembles a Tobii eye-gaze service from one TobiiDevice shared by a monitor and a calibrator. It
 * wires device connection changes and calibration status into the monitor. When a camera is
 * created, smoothing and the selected eye are applied to the device before it is started. The
 * other members report the patterns, eye types, smoothing levels and speeds this tracker offers,
 * and check tracker detection for auto-detection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Desktop.Tobii
{
    public class TobiiCameraService : EyeGazeCameraServiceBase, IAutoDetectable
    {
        private readonly TobiiDevice _device;
        private readonly TobiiMonitor _monitor;
        private readonly TobiiCalibrator _calibrator;
        
        public override IEnumerable<EyeGazeCalibrationDisplay> SupportedCalibrationDisplays => CustomCalibrationDisplays;
        
        public TobiiCameraService(IHardwareEvents hardwareEvents) : base(hardwareEvents)
        {
            _device = new TobiiDevice();
            _monitor = new TobiiMonitor(_device);
            _calibrator = new TobiiCalibrator(_device);

            // Connection changes refresh the monitor's frame event handling.
            _device.ConnectionStatusChanged += (_, __) => { _monitor.UpdateMonitorFrameEvents(); };
            // The monitor's CalibrationInProgress flag is true only while the status is
            // InProgress.
            _calibrator.CalibrationStatusChanged += (_, e) => { _monitor.CalibrationInProgress = e.Value == CalibrationStatus.InProgress; };
        }

        protected override EyeGazeCamera CreateCameraInternal(IEyeGazeSettings eyeGazeAccessMethod, bool isComputerControl)
        {
            // Settings are applied before Start so the device runs with them from its first
            // sample.
            SetSmoothing(eyeGazeAccessMethod.Smoothing);
            _device.SelectedEyeType = eyeGazeAccessMethod.SelectedEyeType;
            
            _device.Start();
            return new EyeGazeCamera(_device, _calibrator, _monitor, CreateGenericBlinkDetector(eyeGazeAccessMethod), _hardwareEvents);
        }

        public override void StopService()
        {
            _device?.Stop();
        }

        public override void SetLicence(string licence)
        {
            _device.Licence = licence;  
        }

        /// <summary>
        /// Manufacturer calibration offers no speed choices; custom calibration offers all of them.
        /// </summary>
        public override IEnumerable<EyeGazeCalibrationSpeed> GetSupportedCalibrationSpeeds(bool isManufacturerCalibration) => isManufacturerCalibration ? Enumerable.Empty<EyeGazeCalibrationSpeed>() : AllCalibrationSpeeds;

        public override IEnumerable<EyeGazeCalibrationPattern> SupportedCalibrationPatterns
        {
            get
            {
                // On G5 hardware the five-dot pattern is left out; every other pattern is always
                // offered.
                if (!_device.IsG5)
                {
                    yield return EyeGazeCalibrationPattern.FiveDot;
                }
                yield return EyeGazeCalibrationPattern.SixDot;
                yield return EyeGazeCalibrationPattern.NineDot;
                yield return EyeGazeCalibrationPattern.SixteenDotFull;
            }
        }

        public override IEnumerable<EyeGazeEyeType> SupportedEyeTypes
        {
            get
            {
                yield return EyeGazeEyeType.Either;
                yield return EyeGazeEyeType.Left;
                yield return EyeGazeEyeType.Right;
            }
        }

        public override IEnumerable<EyeGazeSmoothing> SupportedSmoothing
        {
            get
            {
                yield return EyeGazeSmoothing.Off;
                yield return EyeGazeSmoothing.Low;
                yield return EyeGazeSmoothing.High;
            }
        }

        private void SetSmoothing(EyeGazeSmoothing smoothing)
        {
            switch (smoothing)
            {
                // High uses a smaller deviation constant and keeps points for 500 ms, compared
                // with 12 and 200 ms for Low.
                case EyeGazeSmoothing.High:
                    _device.Smoother.DeviationConst = 10;
                    _device.Smoother.MaxPointAge = TimeSpan.FromMilliseconds(500);
                    break;
                case EyeGazeSmoothing.Low:
                    _device.Smoother.DeviationConst = 12;
                    _device.Smoother.MaxPointAge = TimeSpan.FromMilliseconds(200);
                    break;
                // Off and any other value set the point age to zero, leaving DeviationConst at
                // whatever it held before.
                default:
                    _device.Smoother.MaxPointAge = TimeSpan.Zero;
                    break;
            }
        }

        /// <summary>
        /// Availability depends only on whether the wrapper detects a tracker.
        /// </summary>
        bool IAutoDetectable.IsAvailable() => TobiiWrapper.IsTrackerDetected();
    }
}
