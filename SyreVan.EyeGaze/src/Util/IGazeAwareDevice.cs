using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Util
{
    /// <summary>
    /// A device that one gaze aware application uses at a time: it reconnects when this program takes the focus.
    /// </summary>
    public interface IGazeAwareDevice : IDeviceStatus
    {
    }
}
