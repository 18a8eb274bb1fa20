/*
 * Smoothing levels from none to super smooth, then Micro, DeviceDefault and Custom, each with a
 * translatable label. The many aliases map other names onto these values. Because an alias shares
 * its target's number, turning a value back into a name may give either one, e.g. Medium and
 * NormalSmoothing are both 2.
 */
using SyreVan.Translation;

namespace SyreVan.EyeGaze.Device;

public enum EyeGazeSmoothing
{
    [Translate("No smoothing", "Eye Gaze Settings")] NoSmoothing,
    [Translate("Some smoothing", "Eye Gaze Settings")] SomeSmoothing,
    [Translate("Normal smoothing", "Eye Gaze Settings")] NormalSmoothing,
    [Translate("Lots of smoothing", "Eye Gaze Settings")] LotsOfSmoothing,
    [Translate("Super smooth", "Eye Gaze Settings")] SuperSmooth,
    [Translate("Micro smoothing", "Eye Gaze Settings")] Micro,
    [Translate("Device default", "Eye Gaze Settings")] DeviceDefault,
    [Translate("Custom", "Eye Gaze Settings")] Custom,
    None = NoSmoothing,
    Off = NoSmoothing,
    Low = SomeSmoothing,
    Minimum = SomeSmoothing,
    Fast = SomeSmoothing,
    Medium = NormalSmoothing,
    Storybook = NormalSmoothing,
    High = LotsOfSmoothing,
    MoreSmoothing = LotsOfSmoothing,
    Strong = LotsOfSmoothing,
    Somewhere_Over_the_Rainbow = LotsOfSmoothing,
    Max = SuperSmooth,
    Maximum = SuperSmooth,
    VeryHigh = SuperSmooth,
    Ultra = SuperSmooth,
    Nilsson = SuperSmooth,
}
