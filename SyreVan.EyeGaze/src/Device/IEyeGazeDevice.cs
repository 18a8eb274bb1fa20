/*
 * Combines frame fetching and connection status with choosing the tracked eye and looking up
 * camera properties asynchronously.
 */
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Device;

public interface IEyeGazeDevice : IFrameFetcher, IDeviceStatus
{
    void SetTrackingType(EyeGazeEyeType trackingType);
    Task<EyeGazeDeviceProperties> GetCameraProperties();
}
