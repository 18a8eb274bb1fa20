using SyreVan.Common;

namespace SyreVan.EyeGaze.UI
{
    /// <summary>Something shown on the screen, with its bounds in screen pixels.</summary>
    public interface IScreenBounds
    {
        Rect ScreenBounds { get; set; }
    }
}
