/*
 * Fallback service that reports no supported speeds, patterns, displays or eye types and never
 * creates a camera.
 */
namespace SyreVan.EyeGaze.Device
{
    using System.Collections.Generic;
    using System.Linq;
    using Calibration;
    using Util;

    public class EyeGazeCameraServiceDefault : EyeGazeCameraServiceBase
    {
        public EyeGazeCameraServiceDefault(IHardwareEvents hardwareEvents)
            : base(hardwareEvents)
        {
        }

        /// <summary>
        /// Ignores the flag and returns an empty sequence either way.
        /// </summary>
        public override IEnumerable<EyeGazeCalibrationSpeed> GetSupportedCalibrationSpeeds(bool isManufacturerCalibration) => Enumerable.Empty<EyeGazeCalibrationSpeed>();

        public override IEnumerable<EyeGazeCalibrationPattern> SupportedCalibrationPatterns => Enumerable.Empty<EyeGazeCalibrationPattern>();

        public override IEnumerable<EyeGazeCalibrationDisplay> SupportedCalibrationDisplays => Enumerable.Empty<EyeGazeCalibrationDisplay>();

        public override IEnumerable<EyeGazeEyeType> SupportedEyeTypes => Enumerable.Empty<EyeGazeEyeType>();

        /// <summary>
        /// Returning null makes CreateCamera hand back null and track nothing.
        /// </summary>
        protected override EyeGazeCamera CreateCameraInternal(IEyeGazeSettings eyeGazeAccessMethod, bool isComputerControl) => null;

        public override void StopService() { }
    }
}
