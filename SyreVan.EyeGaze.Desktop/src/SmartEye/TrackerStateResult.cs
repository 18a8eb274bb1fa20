/*
 * Holds a single TrackerState in the shape of an RPC result object.
 */
using SyreVan.EyeGaze.Desktop.SmartEye.API;

namespace SyreVan.EyeGaze.Desktop.SmartEye
{
    public class TrackerStateResult
    {
        public TrackerState State { get; set; }
    }
}
