using SyreVan.Translation;

namespace SyreVan.EyeGaze.Device;

/// <summary>How the camera lights the eyes; the camera takes the value as its number.</summary>
public enum IlluminationMode
{
    [Translate("Low infrared", "Eye Gaze Settings")] LowIr,
    [Translate("High infrared", "Eye Gaze Settings")] HighIr,
    [Translate("Auto target", "Eye Gaze Settings")] AutoTarget,
    [Translate("Off", "Eye Gaze Settings")] Off,
}

public static class IlluminationModeExtensions
{
    public static bool IsLowIr(this IlluminationMode mode) => mode == IlluminationMode.LowIr;
}
