/*
 * Copies an IEyeGazeSettings into a new TemporaryEyegazeSettings, property by property, so the
 * copy can be changed without writing to the source. Plain values are read once when Clone runs
 * and later changes to the source are not seen. The two function fields are method-group
 * conversions bound to the source object, so calling them later still runs the source's methods
 * and returns their current results rather than a value taken at clone time.
 */
namespace SyreVan.Grids.Input.Util
{
    using SyreVan.EyeGaze.Device;

    public static class EyegazeSettingExtensions
    {
        public static TemporaryEyegazeSettings Clone(this IEyeGazeSettings settings)
        {
            return new TemporaryEyegazeSettings
            {
                UseBlinkDetection = settings.UseBlinkDetection,
                Smoothing = settings.Smoothing,
                IlluminationMode = settings.IlluminationMode,
                ReflectionReduction = settings.ReflectionReduction,
                SelectedEyeType = settings.SelectedEyeType,
                CalibrationDisplay = settings.CalibrationDisplay,
                CalibrationPattern = settings.CalibrationPattern,
                CalibrationSpeed = settings.CalibrationSpeed,
                LightsEnabled = settings.LightsEnabled,
                SelectedCamera = settings.SelectedCamera,
                AutoAcceptTargets = settings.AutoAcceptTargets,
                CalibrationBackgroundColour = settings.CalibrationBackgroundColour,
                CalibrationTargetColour = settings.CalibrationTargetColour,
                CalibrationTargetSize = settings.CalibrationTargetSize,
                BlinkTimeLowerBound = settings.BlinkTimeLowerBound,
                BlinkTimeUpperBound = settings.BlinkTimeUpperBound,
                UsingManufacturerComputerControl = settings.UsingManufacturerComputerControl,
                ShowEyeGazeDot = settings.ShowEyeGazeDot,
                EyeGazeDotSize = settings.EyeGazeDotSize,
                EyeGazeDotHighlightColour = settings.EyeGazeDotHighlightColour,
                GetCustomCalibrationTargetFunc = settings.GetCustomCalibrationTarget,
                GetStoredCalibrationsFolderFunc = settings.GetStoredCalibrationsFolder,
                AleaCalibrationSetting = settings.AleaCalibrationSetting,
            };
        }
    }
}
