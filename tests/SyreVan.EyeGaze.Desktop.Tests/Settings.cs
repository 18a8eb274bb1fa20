/*
 * A plain settings object for the tests: every property is read back as set, and the two Get
 * methods return CalibrationsFolder and CustomCalibrationTarget unchanged. The defaults give
 * unsmoothed, both-eye tracking, auto-accepted targets, lights on, the fastest five-point
 * calibration on the normal display, and blink bounds of 0.4 to 1.6 seconds.
 */
using System;
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.Symbols;

namespace SyreVan.EyeGaze.Desktop.Tests
{
    /// <summary>The user's eye gaze settings, as the tests give them.</summary>
    public sealed class Settings : IEyeGazeSettings
    {
        /// <summary>
        /// Null unless set; the test base gives each test a fresh temporary folder here.
        /// </summary>
        public string CalibrationsFolder { get; set; }
        public string GetStoredCalibrationsFolder() => CalibrationsFolder;
        public bool UseBlinkDetection { get; set; }
        public bool ReflectionReduction { get; set; }
        public IlluminationMode IlluminationMode { get; set; }
        public EyeGazeSmoothing Smoothing { get; set; } = EyeGazeSmoothing.NoSmoothing;
        public EyeGazeEyeType SelectedEyeType { get; set; } = EyeGazeEyeType.BothEyes;
        public bool UsingManufacturerComputerControl { get; set; }
        public bool ShowEyeGazeDot { get; set; }
        public bool AutoAcceptTargets { get; set; } = true;
        public bool LightsEnabled { get; set; } = true;
        public int EyeGazeDotSize { get; set; }
        public EyeGazeCameraType SelectedCamera { get; set; }
        public EyeGazeCalibrationSpeed CalibrationSpeed { get; set; } = EyeGazeCalibrationSpeed.Fastest;
        public EyeGazeCalibrationPattern CalibrationPattern { get; set; } = EyeGazeCalibrationPattern.FivePoint;
        public EyeGazeCalibrationDisplay CalibrationDisplay { get; set; } = EyeGazeCalibrationDisplay.Normal;
        public EyeGazeCalibrationTargetSize CalibrationTargetSize { get; set; }
        public AleaCalibrationSetting AleaCalibrationSetting { get; set; }
        /// <summary>
        /// DeviceTests closes the eyes for 0.65 s, which lies between these bounds, and expects
        /// exactly one blink.
        /// </summary>
        public TimeSpan BlinkTimeLowerBound { get; set; } = TimeSpan.FromSeconds(0.4);
        public TimeSpan BlinkTimeUpperBound { get; set; } = TimeSpan.FromSeconds(1.6);
        public Color EyeGazeDotHighlightColour { get; set; }
        public Color CalibrationTargetColour { get; set; }
        public Color CalibrationBackgroundColour { get; set; }
        public ISymbol CustomCalibrationTarget { get; set; }
        public ISymbol GetCustomCalibrationTarget() => CustomCalibrationTarget;
    }
}
