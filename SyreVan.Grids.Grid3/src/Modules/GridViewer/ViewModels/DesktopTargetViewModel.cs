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
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    /// <summary>
    /// The desktop beyond the viewer's window under computer control, as the input layer aims at it: pointing there moves the
    /// computer's mouse pointer (the computer control plug-in's desktop). With zoom to click, a gaze resting there zooms the desktop
    /// around it, and a gaze resting in the zoom clicks the desktop point the zoom shows there.
    /// </summary>
    public sealed class DesktopTargetViewModel : ViewModelBase, IDesktopTarget
    {
        // A gaze rests while it stays this near (squared, in pixels) where it came to rest.
        private const double RestDistanceSqrd = 2500d;

        private readonly IComputerControlImplementation _desktop;
        private readonly GridViewer _viewer;
        private readonly object _zoomLock = new object();
        private IDurationTimer _rest;
        private Point? _restStart;
        private Point _gaze;
        private DateTime _lastClickTime;
        private Point _zoomCentre;

        public DesktopTargetViewModel(IComputerControlImplementation desktop, GridViewer viewer)
        {
            _desktop = desktop;
            _viewer = viewer;
            AddDisposeAction(() => Cancel());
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

        /// <summary>The radius of the zoom, on the screen around where the gaze rested, while the desktop is zoomed.</summary>
        public double ZoomRadius { get; private set; }

        /// <summary>The part of the desktop the zoom shows magnified, while the desktop is zoomed.</summary>
        public Int32Rect ZoomBounds { get; private set; }

        /// <summary>The processor whose gaze zoomed the desktop, while it is zoomed.</summary>
        public ZoomToClickDesktopProcessor ZoomOwner { get; private set; }

        /// <summary>
        /// The processor's gaze on the desktop: resting for its zoom time, it zooms the desktop around it by its magnification (a
        /// quarter of the screen's height about it shows the desktop there), or, in the zoom, clicks the desktop point the zoom shows
        /// there (what computer control has waiting, else a left click), and the zoom ends. A rest that goes on after the zoom is a
        /// rest in it; after a click the gaze rests anew where it moves to.
        /// </summary>
        public void HandleInput(Point point, ZoomToClickDesktopProcessor processor)
        {
            lock (_zoomLock)
            {
                _gaze = point;
                if (_restStart is Point start && MathEx.DistanceSqrd(start, point) <= RestDistanceSqrd)
                    return;
                _rest?.Dispose();
                (_restStart, _rest) = (point, null);
                if (DateTime.UtcNow - _lastClickTime >= processor.MinimumTimeBetweenSelections)
                    StartRest(processor);
                else
                    _restStart = null;
            }
        }

        private void StartRest(ZoomToClickDesktopProcessor processor)
        {
            // A timer of its own each rest (its completion is told on the UI thread).
            var rest = _rest = ServiceContainer.GlobalInstance.GetService<ITimerFactory>().CreateTimer(processor.ZoomTime);
            rest.Completed += (s, e) => OnRested(rest, processor);
            rest.Start();
        }

        private void OnRested(IDurationTimer rest, ZoomToClickDesktopProcessor processor)
        {
            Int32Point? click = null;
            lock (_zoomLock)
            {
                if (_rest != rest)
                    return;
                var point = _gaze;
                if (ZoomOwner == null || MathEx.DistanceSqrd(_zoomCentre, point) > ZoomRadius * ZoomRadius)
                {
                    var radius = ScreenBounds.Height / 4;
                    var size = (int)(radius * 2 / processor.Magnification);
                    (_zoomCentre, ZoomRadius, ZoomOwner) = (point, radius, processor);
                    ZoomBounds = new Int32Rect((int)Math.Clamp(point.X - size / 2, ScreenBounds.X, ScreenBounds.Right - size),
                        (int)Math.Clamp(point.Y - size / 2, ScreenBounds.Y, ScreenBounds.Bottom - size), size, size);
                    StartRest(processor);
                }
                else
                {
                    _lastClickTime = DateTime.UtcNow;
                    var magnification = ZoomRadius * 2 / ZoomBounds.Width;
                    click = new Int32Point((int)(ZoomBounds.X + (point.X - _zoomCentre.X + ZoomRadius) / magnification),
                        (int)(ZoomBounds.Y + (point.Y - _zoomCentre.Y + ZoomRadius) / magnification));
                }
            }
            if (click is Int32Point at)
                Click(at, processor);
            else
                NotifyOfPropertyChange(nameof(ZoomBounds));
        }

        private void Click(Int32Point point, ZoomToClickDesktopProcessor processor)
        {
            if (_viewer.HasPendingComputerControlAction(processor.AccessType))
            {
                _viewer.ActivateComputerControlAction(point, processor.AccessType, EndZoom);
                return;
            }
            _desktop.MousePointer.Position = point;
            _desktop.MousePointer.SingleClick(MouseButton.Left);
            _viewer.DisplayMousePointer(new MousePointerDisplaySettings
                { Click = point, ClickType = MouseClickTypes.Single, ClickAnimationFinishedCallback = EndZoom });
        }

        /// <summary>Ends the zoom (the processor's, or anyone's without a processor) and the rest under way.</summary>
        public void Cancel(ZoomToClickDesktopProcessor processor = null)
        {
            lock (_zoomLock)
            {
                if (processor != null && ZoomOwner != null && ZoomOwner != processor)
                    return;
                _rest?.Dispose();
                (_rest, _restStart) = (null, null);
            }
            EndZoom();
        }

        private void EndZoom()
        {
            lock (_zoomLock)
            {
                if (ZoomOwner == null)
                    return;
                (ZoomOwner, ZoomRadius, ZoomBounds) = (null, 0, default);
            }
            NotifyOfPropertyChange(nameof(ZoomBounds));
        }

        public Int32Point LastMouseMovePoint { get; private set; }

        public void MoveMouse(Point point, AccessDeviceType deviceType)
        {
            LastMouseMovePoint = new Int32Point((int)point.X, (int)point.Y);
            _desktop.MousePointer.Position = LastMouseMovePoint;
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
