/*
 * Base for services that create cameras and describe what a device family supports. CreateCamera
 * gets a camera from the subclass and tracks it until the camera is disposed. Capability
 * properties default to unsupported, or to every enum value, and subclasses override them.
 */
namespace SyreVan.EyeGaze.Device
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Calibration;
    using ComponentModel;
    using Util;

    public abstract class EyeGazeCameraServiceBase
    {
        protected readonly IHardwareEvents _hardwareEvents;
        private readonly List<EyeGazeCamera> _cameras = new List<EyeGazeCamera>();

        public EyeGazeCameraServiceBase(IHardwareEvents hardwareEvents)
        {
            _hardwareEvents = hardwareEvents;
        }

        /// <summary>
        /// Returns a copy, so callers can enumerate while cameras are created or disposed.
        /// </summary>
        public IEnumerable<EyeGazeCamera> Cameras => _cameras.ToList();

        public EyeGazeCamera CreateCamera(IEyeGazeSettings eyeGazeAccessMethod, bool isComputerControl)
        {
            var camera = CreateCameraInternal(eyeGazeAccessMethod, isComputerControl);

            // A null camera means none could be made. It is returned to the caller but not
            // tracked.
            if (camera != null)
            {
                // Disposing the camera removes it from the list, so the list holds only cameras
                // not yet disposed.
                camera.AddDisposableAction(() => DestroyCamera(camera));
                _cameras.Add(camera);
            }

            return camera;
        }
        private void DestroyCamera(EyeGazeCamera camera)
        {
            _cameras.Remove(camera);
        }

        protected IBlinkDetector CreateGenericBlinkDetector(IEyeGazeSettings settings)
        {
            // A null detector makes EyeGazeCamera ignore BlinkDetected subscriptions.
            if (settings.UseBlinkDetection == false)
            {
                return null;
            }

            return new GenericBlinkDetector(settings.BlinkTimeLowerBound, settings.BlinkTimeUpperBound);
        }

        protected abstract EyeGazeCamera CreateCameraInternal(IEyeGazeSettings eyeGazeAccessMethod, bool isComputerControl);
        public virtual bool SupportsAutoAcceptTargets => true;

        public abstract IEnumerable<EyeGazeCalibrationSpeed> GetSupportedCalibrationSpeeds(bool isManufacturerCalibration);
        public abstract IEnumerable<EyeGazeCalibrationPattern> SupportedCalibrationPatterns { get; }
        public abstract IEnumerable<EyeGazeCalibrationDisplay> SupportedCalibrationDisplays { get; }

        /// <summary>
        /// Iterator, so each enumeration yields the four displays again.
        /// </summary>
        protected static IEnumerable<EyeGazeCalibrationDisplay> CustomCalibrationDisplays
        {
            get
            {
                yield return EyeGazeCalibrationDisplay.Normal;
                yield return EyeGazeCalibrationDisplay.Balloon;
                yield return EyeGazeCalibrationDisplay.Bird;
                yield return EyeGazeCalibrationDisplay.Image;
            }
        }

        protected static IEnumerable<EyeGazeCalibrationDisplay> ManufacturerCalibrationDisplays => new[] { EyeGazeCalibrationDisplay.Manufacturer };

        public virtual bool SupportsManufacturerCalibrationTargetSizes => false;

        public virtual bool SupportsManufacturerComputerControl => false;

        public virtual bool SupportsLightsControl => false;

        public virtual bool SupportsReflectionReduction => false;

        public virtual bool SupportsSettingIlluminationMode => false;

        public abstract IEnumerable<EyeGazeEyeType> SupportedEyeTypes { get; }

        public virtual IEnumerable<EyeGazeSmoothing> SupportedSmoothing => AllSmoothingValues;

        /// <summary>
        /// Services that do not override this throw NotImplementedException.
        /// </summary>
        public virtual void RunFirmwareUpdate(string firmwarePath)
        {
            throw new NotImplementedException();
        }

        public virtual TimeSpan TakeLastFrameTime => TimeSpan.Zero;

        public virtual void SetLicence(string licence) { }

        public virtual void ApplySettings(IEyeGazeSettings settings) { }
        public abstract void StopService();

        /// <summary>
        /// Enum.GetValues returns one entry per name, so aliases with the same number repeat.
        /// Distinct removes those repeats.
        /// </summary>
        protected static IEnumerable<EyeGazeSmoothing> AllSmoothingValues => Enum.GetValues(typeof(EyeGazeSmoothing)).OfType<EyeGazeSmoothing>().Distinct();

        protected static IEnumerable<EyeGazeCalibrationSpeed> AllCalibrationSpeeds => EnumUtility.GetValues<EyeGazeCalibrationSpeed>();
    }
}
