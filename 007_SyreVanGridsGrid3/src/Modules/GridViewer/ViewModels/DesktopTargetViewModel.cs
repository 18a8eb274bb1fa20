using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Processors.Pointer;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    /// <summary>
    /// The desktop beyond the viewer's window under computer control, as the input layer aims at it: pointing there moves the
    /// computer's mouse pointer (the computer control plug-in's desktop).
    /// </summary>
    public sealed class DesktopTargetViewModel : IDesktopTarget
    {
        private readonly IComputerControlImplementation _desktop;

        public DesktopTargetViewModel(IComputerControlImplementation desktop)
        {
            _desktop = desktop;
            var screen = desktop.Screens.CombinedResolution;
            ScreenBounds = new Rect(screen.X, screen.Y, screen.Width, screen.Height);
        }

        public Rect ScreenBounds { get; set; }

        public GridCoordinates GridCoordinates => default;
        public int ScanBlock => 0;
        public bool IsVisible => true;
        public string VoiceLabel => null;
        public int ZIndex => 0;
        public AudioDescription AudioDescription => null;
        public AudioDescription RowAudioDescription => null;
        public AudioDescription ColumnAudioDescription => null;
        public AudioDescription ScanBlockAudioDescription => null;
        public bool IsRestCell(AccessDeviceType accessType) => false;
        public bool IsActivatable(AccessDeviceType accessType) => true;
        // A switch press or blink on the desktop clicks where the mouse pointer is (computer control's immediate click).
        public IEnumerable<Command> GetCommands(Action activatedCallback, UserAccessMethod accessMethod) => new[] { new Command(MouseClickCommandDefinition.Instance) };
        public bool IsWorkspace => false;
        public bool IsFastTypingTarget => false;
        public bool UnhighlightDuringScan => false;
        public bool IsExecutingProlongedCommand { get; set; }
        public event EventHandler ExecutingProlongedCommandChanged { add { } remove { } }

        // No zoom is shown over the desktop.
        public double ZoomRadius => 0;
        public Int32Rect ZoomBounds => default;
        public ZoomToClickDesktopProcessor ZoomOwner => null;
        public void HandleInput(Point point, ZoomToClickDesktopProcessor processor) { }
        public void Cancel(ZoomToClickDesktopProcessor processor = null) { }

        public Int32Point LastMouseMovePoint { get; private set; }

        public void MoveMouse(Point point, AccessDeviceType deviceType)
        {
            LastMouseMovePoint = new Int32Point((int)point.X, (int)point.Y);
            _desktop.MousePointer.Position = LastMouseMovePoint;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The dwell ring the viewer shows on the desktop under computer control: it fills over the dwell's time where the user
    /// dwells (following small moves), and then tells where the dwell ended.
    /// </summary>
    public sealed class DesktopDwellViewModel : ViewModelBase, IDesktopDwellDisplayer, IDisposable
    {
        private readonly object _lock = new object();
        private IDurationTimer _timer;
        private Point _point;
        private double _progress;

        public bool IsDwelling
        {
            get { lock (_lock) return _timer != null; }
        }

        public double Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                NotifyOfPropertyChange();
            }
        }

        public CountdownIndicatorStyle ProgressStyle { get; set; }
        public ProgressDirection ProgressDirection { get; set; }
        public Color ProgressColour { get; set; }

        public void Start(Point point, TimeSpan duration, Action<Point> onCompleted)
        {
            // A timer of its own each dwell: a timer that completes is stopped after its completion has been told.
            var timer = ServiceContainer.GlobalInstance.GetService<ITimerFactory>().CreateTimer(duration);
            timer.ProgressChanged += (s, e) => Progress = e.Progress;
            timer.Completed += (s, e) =>
            {
                Point end;
                lock (_lock)
                {
                    if (_timer != timer)
                        return;
                    end = _point;
                }
                onCompleted(end);
            };
            lock (_lock)
            {
                _timer?.Dispose();
                (_timer, _point) = (timer, point);
            }
            timer.Start();
        }

        public void Move(Point point)
        {
            lock (_lock)
                _point = point;
        }

        public void Cancel()
        {
            lock (_lock)
            {
                _timer?.Dispose();
                _timer = null;
            }
            Progress = 0;
        }

        public void Dispose() => Cancel();
    }
}
