using System;
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.Symbols;

namespace SyreVan.EyeGaze.Device;

/// <summary>The user's eye gaze settings, as the cameras, calibrations and monitors read them.</summary>
public interface IEyeGazeSettings : IDeviceSettings
{
    bool UsingManufacturerComputerControl { get; }
    bool ShowEyeGazeDot { get; }
    bool AutoAcceptTargets { get; }
    bool LightsEnabled { get; }
    int EyeGazeDotSize { get; }
    EyeGazeCameraType SelectedCamera { get; }
    EyeGazeCalibrationSpeed CalibrationSpeed { get; }
    EyeGazeCalibrationPattern CalibrationPattern { get; }
    EyeGazeCalibrationDisplay CalibrationDisplay { get; }
    EyeGazeCalibrationTargetSize CalibrationTargetSize { get; }
    AleaCalibrationSetting AleaCalibrationSetting { get; }
    TimeSpan BlinkTimeLowerBound { get; }
    TimeSpan BlinkTimeUpperBound { get; }
    Color EyeGazeDotHighlightColour { get; }
    Color CalibrationTargetColour { get; }
    Color CalibrationBackgroundColour { get; }

    /// <summary>The picture the calibration shows as its target when the display is a custom image.</summary>
    ISymbol GetCustomCalibrationTarget();
}
