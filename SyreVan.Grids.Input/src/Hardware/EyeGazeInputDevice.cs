/*
 * Turns eye gaze camera output into pointer moves on a Screen behaviour, and blinks into a press
 * and release of switch 0. Camera frames pass through an InputThrottle before HandleFrameReceived
 * handles them. While the monitor may be off, frames only drive a reversible wake timer whose
 * progress rises while gaze stays in the wake region and falls otherwise; when the timer
 * completes, the power saving timers are reset. Short gaps in tracking reuse the last gaze point,
 * and longer ones send a NaN point.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Input.Processors.Util;
using SyreVan.EyeGaze.Device;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Services;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Util;
using SyreVan.EyeGaze;

namespace SyreVan.Grids.Input.Hardware
{
    /// <summary>
    /// Represents an input device that is based on eye gaze
    /// </summary>
    public class EyeGazeInputDevice : DisposableBase, IInputDevice, IDisposable
    {
        /// <summary>
        /// A NaN Point to signify that no valid gaze point was received from the camera
        /// </summary>
        private static Point _nanGazePoint = new Point(double.NaN, double.NaN); 
        private readonly Behaviours.Screen _screen;
        private readonly Behaviours.Switches _switches;
        private readonly ScaledRect _wakeTarget;
        /// <summary>
        /// How long a frame without gaze may still reuse the last gaze point; read from the device
        /// factory for the selected camera.
        /// </summary>
        private readonly TimeSpan _takeLastFrameTime;
        private readonly IEyeGazeCamera _camera;
        private readonly ITargetProvider _targetProvider;
        private readonly IReversibleTimer _timer;
        private readonly InputThrottle<FrameEventArgs> _inputThrottle;
        private Point _lastGazePoint;
        private DateTime _lastGazeTimestamp;

        /// <summary>
        /// Initializes a new instance of the EyeGazeInputDevice class
        /// </summary>
        /// <param name="settings">The Eye Gaze device settings</param>
        /// <param name="targetProvider">The <see cref="ITargetProvider"/> to use</param>
        /// <param name="timerFactory">The <see cref="ITimerFactory"/> to use</param>
        /// <param name="wakeTime">Determines how long it takes to wake monitor, if in the wake target zone</param>
        public EyeGazeInputDevice(IEyeGazeSettings settings, ITargetProvider targetProvider, ITimerFactory timerFactory, TimeSpan wakeTime)
        {
            IEyeGazeDeviceFactory eyeGazeDeviceFactory = ServiceContainer.GlobalInstance.GetService<IEyeGazeDeviceFactory>();

            _takeLastFrameTime = eyeGazeDeviceFactory.GetTakeLastFrameTime(settings.SelectedCamera);

            _inputThrottle = AddDisposable(new InputThrottle<FrameEventArgs>(HandleFrameReceived));
            _timer = AddDisposable(timerFactory.CreateReversibleTimer(wakeTime));

            _screen = new Behaviours.Screen();
            _switches = new Behaviours.Switches(switchCount: 1);

            //Gaze within a scaled region of the primary monitor can wake the monitor:
            var monitorBounds = eyeGazeDeviceFactory.PrimaryMonitorBounds;
            // A ScaledRect over the primary monitor bounds with scale 0.5; only gaze it contains
            // advances the wake timer.
            _wakeTarget = new ScaledRect(monitorBounds, monitorBoundsScale: 0.5);

            _camera = eyeGazeDeviceFactory.CreateEyeGazeDevice(settings, targetProvider.IsComputerControl);
            _targetProvider = targetProvider;
            // With no camera, no handlers are attached, including the wake timer's Completed
            // handler.
            if (_camera != null)
            {
                // Telemetry runs only if the properties task completes successfully; faulted or
                // cancelled tasks are ignored.
                _camera.GetCameraProperties.ContinueWith(TrackCameraProperties, System.Threading.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion);
                AddDisposable(_camera);

                AddDisposableEventHandler<EventHandler<FrameEventArgs>>(
                    h => _camera.FrameReceived += h,
                    h => _camera.FrameReceived -= h,
                    (object _, FrameEventArgs args) => { _inputThrottle.Forward(args); }
                    );

                AddDisposableEventHandler<EventHandler<ValueEventArgs<Point>>>(
                    h => _camera.BlinkDetected += h,
                    h => _camera.BlinkDetected -= h,
                    HandleBlinkDetected
                    );

                AddDisposableEventHandler<EventHandler<TimerCompletedEventArgs>>(
                    h => _timer.Completed += h,
                    h => _timer.Completed -= h,
                    OnWakeMonitorTimerCompleted
                    );
            }
        }

        private static void TrackCameraProperties(System.Threading.Tasks.Task<EyeGazeDeviceProperties> cameraPropertiesTask)
        {
            // A null result has nothing to report, so nothing is tracked.
            if (cameraPropertiesTask.Result == null)
                return;
            ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>().TrackEyeGazeConnectionEvent(cameraPropertiesTask.Result);
        } // TrackCameraProperties

        /// <summary>
        /// Gets a sequence of behaviours on this InputDevice
        /// </summary>
        public IEnumerable<IInputBehaviour> Behaviours
        {
            get
            {
                yield return _screen;
                yield return _switches;
            }
        }

        /// <summary>
        /// Reaching full wake progress resets the power saving timers and stops the wake timer.
        /// </summary>
        private void OnWakeMonitorTimerCompleted(object sender, TimerCompletedEventArgs args)
        {
            PowerSavingTimers.Reset();
            _timer.Stop();
        }

        private void HandleFrameReceived(FrameEventArgs args)
        {
            if (PowerSavingTimers.IsMonitorPossiblyOff)
            {
                // The wake progress is copied to the cancel scan view model on every frame while
                // the monitor may be off.
                _targetProvider.CancelScanViewModel.Progress = _timer.Progress;
                if (args.GazeFound && _wakeTarget.Contains(args.GazePoint))
                {
                    if (!_timer.Started)
                        _timer.Start();

                    // Undoing a reversal makes progress climb again once gaze returns to the
                    // region.
                    if (_timer.Reversed)
                        _timer.Reverse();
                }
                else if (!_timer.Reversed)
                    _timer.Reverse();

                // On this path frames never move the pointer; only the wake timer reacts.
                return;
            }

            if (args.GazeFound)
            {
                PowerSavingTimers.Reset();
                _lastGazePoint = args.GazePoint;
                _lastGazeTimestamp = args.TimeStamp;
                // The move carries the current clock time, not the frame's timestamp, which is
                // kept only for the gap check below.
                _screen.OnMove(args.GazePoint, DateTime.Now, args.CancellationToken);
            }
            else
            {
                //use the previous point if a gaze was found recently enough
                var timeSinceLastGazePoint = args.TimeStamp - _lastGazeTimestamp;
                // Example with a 200 ms take-last time: a gazeless frame 150 ms after the last
                // gaze resends the last point with activation disallowed, while one 250 ms after
                // sends the NaN point with activation allowed. A zero or negative gap also sends
                // NaN.
                var useLastFrame = TimeSpan.Zero < timeSinceLastGazePoint && timeSinceLastGazePoint < _takeLastFrameTime;
                _screen.OnMove(useLastFrame ? _lastGazePoint : _nanGazePoint, DateTime.Now, args.CancellationToken, !useLastFrame);
            }
        }

        private void HandleBlinkDetected(object sender, ValueEventArgs<Point> args)
        {
            //when device wants to wake the monitor, probably don't want blinks interfering:
            if (PowerSavingTimers.IsMonitorPossiblyOff)
                return;

            _screen.OnMove(args.Value, DateTime.Now, System.Threading.CancellationToken.None);
            // Down then Up on switch 0 makes a complete press, because Switches reports an Up only
            // for a switch that is down.
            _switches.OnDown(0, timestamp: DateTime.Now);
            _switches.OnUp(0, timestamp: DateTime.Now);
        }
    }
}
