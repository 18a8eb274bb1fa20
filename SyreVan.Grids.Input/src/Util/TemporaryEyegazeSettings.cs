/*
 * Mutable IEyeGazeSettings built from auto-properties, which Clone fills from another settings
 * object. The two interface methods forward to public delegate fields, so their results come from
 * whatever those delegates call. Clone binds them to the source's methods; an instance built some
 * other way must assign both fields itself.
 */
namespace SyreVan.Grids.Input.Util
{
    using System;
    using SyreVan.Common;
    using SyreVan.EyeGaze.Calibration;
    using SyreVan.EyeGaze.Device;
    using SyreVan.Symbols;

    public class TemporaryEyegazeSettings : IEyeGazeSettings
    {
        /// <summary>
        /// A call to the matching method while this field is null throws NullReferenceException.
        /// </summary>
        public Func<string> GetStoredCalibrationsFolderFunc;
        public Func<ISymbol> GetCustomCalibrationTargetFunc;

        /// <summary>
        /// Nothing is cached; each call invokes the delegate again.
        /// </summary>
        public string GetStoredCalibrationsFolder()
        {
            return GetStoredCalibrationsFolderFunc();
        }

        public ISymbol GetCustomCalibrationTarget()
        {
            return GetCustomCalibrationTargetFunc();
        }

        public bool UseBlinkDetection { get; set; }

        public bool ReflectionReduction { get; set; }

        public IlluminationMode IlluminationMode { get; set; }

        public EyeGazeSmoothing Smoothing { get; set; }

        public EyeGazeEyeType SelectedEyeType { get; set; }

        public bool UsingManufacturerComputerControl { get; set; }

        public bool ShowEyeGazeDot { get; set; }

        public bool AutoAcceptTargets { get; set; }

        public bool LightsEnabled { get; set; }

        public int EyeGazeDotSize { get; set; }

        public EyeGazeCameraType SelectedCamera { get; set; }

        public EyeGazeCalibrationSpeed CalibrationSpeed { get; set; }

        public EyeGazeCalibrationPattern CalibrationPattern { get; set; }

        public EyeGazeCalibrationDisplay CalibrationDisplay { get; set; }

        public EyeGazeCalibrationTargetSize CalibrationTargetSize { get; set; }

        public AleaCalibrationSetting AleaCalibrationSetting { get; set; }

        public TimeSpan BlinkTimeLowerBound { get; set; }

        public TimeSpan BlinkTimeUpperBound { get; set; }

        public Color EyeGazeDotHighlightColour { get; set; }

        public Color CalibrationTargetColour { get; set; }

        public Color CalibrationBackgroundColour { get; set; }
    }
}
