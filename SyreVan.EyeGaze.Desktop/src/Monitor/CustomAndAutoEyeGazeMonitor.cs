using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Monitor
{
    /// <summary>
    /// A camera's two monitors in one: the manufacturer's window (auto monitor) and the frames this program draws
    /// (custom monitor); which monitor types it offers is asked of the camera each time.
    /// </summary>
    public class CustomAndAutoEyeGazeMonitor : IAutoEyeGazeMonitor, ICustomEyeGazeMonitor, IConditionalMonitors
    {
        private readonly AutoEyeGazeMonitor _autoMonitor;
        private readonly ICustomEyeGazeMonitor _customMonitor;
        private readonly Func<IEnumerable<EyeGazeMonitorType>> _supportedMonitorTypes;

        public CustomAndAutoEyeGazeMonitor(AutoEyeGazeMonitor autoMonitor, ICustomEyeGazeMonitor customMonitor,
            Func<IEnumerable<EyeGazeMonitorType>> supportedMonitorTypes)
        {
            _autoMonitor = autoMonitor;
            _customMonitor = customMonitor;
            _supportedMonitorTypes = supportedMonitorTypes;
        }

        public AutoEyeGazeMonitor AutoMonitor => _autoMonitor;

        public bool IsShown
        {
            get => _autoMonitor.IsShown;
            set => _autoMonitor.IsShown = value;
        }

        public Size ActualSize => _autoMonitor.ActualSize;

        public void SetPosition(Rect rect, bool centre) => _autoMonitor.SetPosition(rect, centre);

        public event EventHandler<FrameEventArgs> FrameRefresh
        {
            add => _customMonitor.FrameRefresh += value;
            remove => _customMonitor.FrameRefresh -= value;
        }

        public double MonitorImageScale => _customMonitor.MonitorImageScale;

        public IEnumerable<EyeGazeMonitorType> SupportedMonitorTypes => _supportedMonitorTypes();
    }
}
