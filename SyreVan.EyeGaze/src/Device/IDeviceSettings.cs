namespace SyreVan.EyeGaze.Device;

/// <summary>An interface for getting a part of some settings </summary>
public interface IDeviceSettings
{
    bool UseBlinkDetection { get; }
    bool ReflectionReduction { get; set; }
    IlluminationMode IlluminationMode { get; set; }
    EyeGazeSmoothing Smoothing { get; set; }
    EyeGazeEyeType SelectedEyeType { get; set; }
    /// <summary> Get the Folder where previously recorded Calibration should be stored.</summary>
    string GetStoredCalibrationsFolder();
}
