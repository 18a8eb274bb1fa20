namespace SyreVan.EyeGaze.Desktop.Util
{
    /// <summary>The desktop drivers' name for a device that follows the gaze-aware applications (see the base interface).</summary>
    public interface IGazeAwareDevice : SyreVan.EyeGaze.Util.IGazeAwareDevice
    {
    }
}
