/*
 * Forwards the view's screen bounds and window focus to an IAutoEyeGazeMonitor. Each bounds change
 * repositions the window, each focus change shows or hides it, and disposal hides it.
 */
using SyreVan.Common;
using SyreVan.EyeGaze.UI;

namespace SyreVan.EyeGaze.Monitor
{
    /// <summary>
    /// Places the manufacturer's monitor window over the screen area this view model is shown in, and shows it
    /// while that window has the focus.
    /// </summary>
    public class EyeGazeAutoMonitorViewModel : MonitorViewModelBase, IScreenBounds, IWindowFocusMonitor
    {
        private readonly IAutoEyeGazeMonitor _monitor;
        private readonly bool _centreMonitor;
        private Rect _screenBounds;
        private bool _isWindowFocused;

        public EyeGazeAutoMonitorViewModel(IAutoEyeGazeMonitor monitor, bool centreMonitor)
            : base(monitor, true)
        {
            _monitor = monitor;
            _centreMonitor = centreMonitor;
            // Hides the window on dispose so that it does not stay on screen once this view model
            // is gone.
            AddDisposeAction(() => _monitor.IsShown = false);
        }

        public override EyeGazeMonitorType MonitorType => EyeGazeMonitorType.AutoMonitor;

        public Rect ScreenBounds
        {
            get => _screenBounds;
            set
            {
                _screenBounds = value;
                // Repositions on every set, even with an unchanged rectangle. The centring choice
                // fixed at construction is passed each time.
                _monitor.SetPosition(value, _centreMonitor);
                NotifyOfPropertyChange();
            }
        }

        public bool IsWindowFocused
        {
            get => _isWindowFocused;
            set
            {
                _isWindowFocused = value;
                // Losing focus hides the window. If the monitor is an AutoEyeGazeMonitor, any
                // outstanding hide token still keeps it hidden while focused.
                _monitor.IsShown = value;
                NotifyOfPropertyChange();
            }
        }
    }
}
