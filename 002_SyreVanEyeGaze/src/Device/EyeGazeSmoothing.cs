using SyreVan.Translation;

namespace SyreVan.EyeGaze.Device;

public enum EyeGazeSmoothing
{
    [Translate("No smoothing", "Eye Gaze Settings")] NoSmoothing,
    [Translate("Some smoothing", "Eye Gaze Settings")] SomeSmoothing,
    [Translate("Normal smoothing", "Eye Gaze Settings")] NormalSmoothing,
    [Translate("Lots of smoothing", "Eye Gaze Settings")] LotsOfSmoothing,
    [Translate("Super smooth", "Eye Gaze Settings")] SuperSmooth,
}
