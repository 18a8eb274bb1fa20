/*
 * Exposes the LC tracker as a camera service. It lists what the tracker supports: the nine-point
 * pattern, both eyes, no speed choices, no auto-accept, and every smoothing level except Minimum.
 * CreateCameraInternal starts the one owned device, picks a smoother from the settings, and wraps
 * the device with an LC calibrator, an LC monitor and a generic blink detector. StopService stops
 * that same device.
 */
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.EyeGaze.Desktop.LC
{
    class LCCameraService : EyeGazeCameraServiceBase
    {
        /// <summary>
        /// One device instance is created with the service and reused by every camera it creates.
        /// </summary>
        private readonly LCDevice _device;

        public LCCameraService(IHardwareEvents hardwareEvents)
            : base(hardwareEvents)
        {
            _device = new LCDevice();
        }

        public override IEnumerable<EyeGazeCalibrationDisplay> SupportedCalibrationDisplays
        {
            get { return ManufacturerCalibrationDisplays; }
        }

        public override IEnumerable<EyeGazeCalibrationPattern> SupportedCalibrationPatterns
        {
            get
            {
                yield return EyeGazeCalibrationPattern.Nine;
            }
        }

        public override bool SupportsAutoAcceptTargets
        {
            get { return false; }
        }

        public override IEnumerable<EyeGazeEyeType> SupportedEyeTypes
        {
            get
            {
                yield return EyeGazeEyeType.Both;
            }
        }

        public override IEnumerable<EyeGazeCalibrationSpeed> GetSupportedCalibrationSpeeds(bool isManufacturerCalibration)
        {
            return Enumerable.Empty<EyeGazeCalibrationSpeed>();
        }

        public override IEnumerable<EyeGazeSmoothing> SupportedSmoothing
        {
            get
            {
                // Minimum is excluded. SetSmoothing treats any level other than Maximum or Medium
                // as no smoothing.
                return AllSmoothingValues.Except(new[] {EyeGazeSmoothing.Minimum});
            }
        }

        public override void StopService()
        {
            _device.Stop(true); 
        }

        protected override EyeGazeCamera CreateCameraInternal(IEyeGazeSettings eyeGazeAccessMethod, bool isComputerControl)
        {
            // The device is started before its smoother is replaced, so frames read in between use
            // the previous smoother.
            _device.Start();
            SetSmoothing(eyeGazeAccessMethod.Smoothing);
            return new EyeGazeCamera(_device, new LCCalibrator(), new LCMonitor(), CreateGenericBlinkDetector(eyeGazeAccessMethod), _hardwareEvents);
        }

        private void SetSmoothing(EyeGazeSmoothing smoothing)
        {
	        switch (smoothing)
            {
                case EyeGazeSmoothing.Maximum:
                    // Maximum uses DeviationConst 5 with a 1000 ms point age, against 10 and 500
                    // ms for Medium.
                    _device.Smoother = new GazeSmoother {DeviationConst = 5, MaxPointAge = TimeSpan.FromMilliseconds(1000)};
                    break;
                case EyeGazeSmoothing.Medium:
                    _device.Smoother = new GazeSmoother {DeviationConst = 10, MaxPointAge = TimeSpan.FromMilliseconds(500)};
                    break;
                default:
                    // With no smoother, GetFrame reports raw tracker points.
                    _device.Smoother = null;
                    break;
            }
        }
    }
}
