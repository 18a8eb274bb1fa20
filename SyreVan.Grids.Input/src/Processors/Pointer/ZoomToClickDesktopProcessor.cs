/*
 * Drives a desktop zoom-to-click target from pointer moves while computer control is in use; it
 * does no highlighting or activation itself. Each valid point is passed to the desktop target with
 * this processor as owner, unless another owner already holds the zoom. A run of invalid (NaN)
 * points starts a short timer whose completion cancels the zoom, and disposal cancels it too.
 * Magnification and zoom time are kept current by temporary-setting watchers.
 */
using System;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Input.Processors.Pointer
{
    public class ZoomToClickDesktopProcessor : DisposableBase, IScreenProcessor
    {
        private readonly ITargetProvider _targetProvider;
        private readonly ScreenAccessMethodBase _accessMethod;
        private readonly InputManager _inputManager;
        private readonly IDurationTimer _invalidPointCancellationTimer;

        /// <summary>
        /// Length of an unbroken run of invalid points, 250 ms, after which the zoom is cancelled.
        /// The constructor reads it when creating the timer.
        /// </summary>
        private TimeSpan _noDataCancellationTime = TimeSpan.FromMilliseconds(250);

        private double _modifiedComputerControlMagnification;
        private TimeSpan _modifiedComputerControlZoomTime;

        public AccessDeviceType AccessType { get { return _accessMethod.DeviceType; } }
        public bool ShowZoomDot { get { return _accessMethod.ShowZoomDot; } }
        public double Magnification { get { return _modifiedComputerControlMagnification; } }
        public TimeSpan ZoomTime { get { return _modifiedComputerControlZoomTime; } }
        public TimeSpan MinimumTimeBetweenSelections { get { return _accessMethod.MinimumTimeBetweenSelections; } }

        private IDispatcher Dispatcher { get { return ServiceContainer.GlobalInstance.GetService<IDispatcher>(); } }

        public ZoomToClickDesktopProcessor(ITargetProvider targetProvider, ScreenAccessMethodBase accessMethod, InputManager inputManager,
            TemporarySettings temporarySettings, TemporarySetting zoomMagnificationSetting, TemporarySetting zoomTimeSetting)
        {
            _targetProvider = targetProvider;
            _accessMethod = accessMethod;
            _inputManager = inputManager;

            // Each watcher gets the temporary setting, a clamp function and the access method's
            // desktop value. It writes its result into the backing field read by Magnification or
            // ZoomTime.
            AddDisposable(new TemporarySettingWatcher<double>(temporarySettings, zoomMagnificationSetting, TemporarySettings.ClampDouble,
                () => _accessMethod.DesktopMagnification, d => _modifiedComputerControlMagnification = d));
            AddDisposable(new TemporarySettingWatcher<TimeSpan>(temporarySettings, zoomTimeSetting, TemporarySettings.ClampTimeSpan,
                () => _accessMethod.DesktopZoomTime, d => _modifiedComputerControlZoomTime = d));

            _invalidPointCancellationTimer = AddDisposable(ServiceContainer.GlobalInstance.GetService<ITimerFactory>().CreateTimer(_noDataCancellationTime));

            AddDisposableEventHandler<EventHandler<TimerCompletedEventArgs>>(h => _invalidPointCancellationTimer.Completed += h,
                h => _invalidPointCancellationTimer.Completed -= h, HandleInvalidPointCancellationTimerCompleted);

            AddDisposeAction(CancelZoom);
        }

        public void Move(Point point, DateTime timestamp, bool allowActivation)
        {
            var desktopTarget = _targetProvider.DesktopTarget;
            if (desktopTarget == null || !_targetProvider.IsComputerControl)
            {
                return;
            }

            // A zoom started by another owner is left alone.
            if (desktopTarget.ZoomOwner != null && desktopTarget.ZoomOwner != this)
            {
                return;
            }

            if (!IsValid(point))
            {
                // Checking Started first means repeated invalid moves leave a running countdown
                // untouched.
                if (!_invalidPointCancellationTimer.Started)
                {
                    _invalidPointCancellationTimer.Start();
                }
                return;
            }

            if (_invalidPointCancellationTimer.Started)
            {
                // Any valid point ends the invalid run, so the zoom survives short gaps in the
                // data.
                _invalidPointCancellationTimer.Stop();
            }

            desktopTarget.HandleInput(point, this);
        }
        
        private void CancelZoom()
        {
            // This checks HasCreatedDesktopTarget instead of reading DesktopTarget, so cancelling
            // on disposal or timeout does nothing when no desktop target was created.
            if (_targetProvider.HasCreatedDesktopTarget)
            {
                _targetProvider.DesktopTarget.Cancel(this);
            }
        }

        private void HandleInvalidPointCancellationTimerCompleted(object sender, TimerCompletedEventArgs e)
        {
            CancelZoom();
        }

        private bool IsValid(Point point)
        {
            return !double.IsNaN(point.X) && !double.IsNaN(point.Y);
        }
        
        /// <summary>
        /// Presses, releases and highlighting do not apply here. Down and Up do nothing,
        /// HighlightedTarget and Highlighter are null, and Targets reads as a new empty collection
        /// while assignments are ignored.
        /// </summary>
        public void Down(DateTime timestamp) { }

        public void Up(DateTime timestamp) { }

        public ITarget HighlightedTarget { get { return null; } }

        public Highlighter Highlighter { get { return null; } }

        public TargetCollection Targets { get { return new TargetCollection(); } set { } }
    }
}
