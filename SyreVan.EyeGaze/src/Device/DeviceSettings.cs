/*
 * Holds a copy of a device's settings. ApplySettings is the only way to set the calibration folder
 * and blink detection, so both keep their defaults until another settings object is applied.
 */
namespace SyreVan.EyeGaze.Device
{
    public class DeviceSettings : IDeviceSettings
    {
        private string _calibrationStoragePath;

        /// <summary>
        /// Get the folder where calibrations are stored
        /// </summary>
        /// <returns>Folder path</returns>
        public string GetStoredCalibrationsFolder() => _calibrationStoragePath;

        public bool UseBlinkDetection { get; private set; }

        public bool ReflectionReduction { get; set; }

        public IlluminationMode IlluminationMode { get; set; }

        public EyeGazeSmoothing Smoothing { get; set; }

        public EyeGazeEyeType SelectedEyeType { get; set; }
        
        /// <summary>
        /// Copies all six values from the source, replacing every current value, including any
        /// property set directly on this object earlier.
        /// </summary>
        public void ApplySettings(IDeviceSettings settings)
        {
            _calibrationStoragePath = settings.GetStoredCalibrationsFolder();
            UseBlinkDetection = settings.UseBlinkDetection;
            ReflectionReduction = settings.ReflectionReduction;
            IlluminationMode = settings.IlluminationMode;
            Smoothing = settings.Smoothing;
            SelectedEyeType = settings.SelectedEyeType;
        }
    }
}
