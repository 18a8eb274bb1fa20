using SyreVan.Common;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.UI
{
    /// <summary>The colours that show how good a measured eye position is (the eye gaze screens' green, orange and red).</summary>
    public static class EyeGazeColours
    {
        public static Color ToColor(MonitorInfoQuality quality)
        {
            return quality switch
            {
                MonitorInfoQuality.Good => Color.FromRgb(0x2E, 0x9E, 0x3E),
                MonitorInfoQuality.Acceptable => Color.FromRgb(0xF0, 0x8A, 0x00),
                _ => Color.FromRgb(0xD3, 0x2F, 0x2F),
            };
        }
    }
}
