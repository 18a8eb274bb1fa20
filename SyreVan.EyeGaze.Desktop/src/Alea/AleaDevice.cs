/*
 * Reads gaze fixations from the Alea API and turns them into frames for the base device's
 * FrameReceived event. Connect opens the API, hides its status window, subscribes the fixation and
 * blink handlers and loads calibration, and Disconnect removes the subscriptions before closing
 * the API. Callbacks hand frames over through a single slot guarded by a lock and a manual-reset
 * event, and the connection loop drains that slot, so only the latest fixation since the previous
 * read is delivered. Smoothing and calibration settings can be changed while connected.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Alea.Api;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Util;
using Point = SyreVan.Common.Point;

namespace SyreVan.EyeGaze.Desktop.Alea
{
    /// <summary>
    /// Provides an interface to the Alea API.
    /// </summary>
    public class AleaDevice : EyeGazeDeviceBase, Util.IGazeAwareDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AleaDevice"/> class.
        /// </summary>
        /// <param name="blinkDetector">The blink detector to be used to detect user blinks.</param>
        public AleaDevice(AleaBlinkDetector blinkDetector)
            : base(EyeGazeCameraType.Integrated)
        {
            _frameLock = new object();
            _blinkDetector = blinkDetector;
            _waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
        }

        /// <inheritdoc />
        protected override void OnSuccessfulConnection()
        {
            // When the slot is empty the loop waits up to 100 ms and then fires either the new
            // frame or an invalid frame with an empty point, so listeners keep receiving frames
            // even when no gaze arrives.
            while (Status == EyeGazeDeviceStatus.Connected)
            {
                var frame = GetFrame();

                if (frame is null)
                {
                    _waitHandle.WaitOne(100);
                    frame = GetFrame();
                }

                FireFrameReceived(frame ?? CreateFrameEventArgs(DateTime.Now, false, new()));
            }
        }

        /// <summary>
        /// Overwrites any unread frame and signals the loop; a null from a blink also signals, so a
        /// waiting loop wakes at once, finds the slot empty and emits an invalid frame.
        /// </summary>
        private void SetFrame(FrameEventArgs value)
        {
            lock (_frameLock)
            {
                _frame = value;
                _waitHandle.Set();
            }
        }

        /// <summary>
        /// Takes and clears the slot; the event is reset only when the slot is empty, and doing so
        /// under the same lock as SetFrame means a frame stored meanwhile cannot be left waiting
        /// behind a cleared event.
        /// </summary>
        private FrameEventArgs GetFrame()
        {
            FrameEventArgs value = null;
            lock (_frameLock)
            {
                if (_frame == null)
                {
                    _waitHandle.Reset();
                }

                value = _frame;
                _frame = null;
            }

            return value;
        }

        /// <inheritdoc />
        protected override bool Connect()
        {
            AleaWrapper.OpenApi();

            var version = AleaWrapper.GetVersionWithRetry();
            // A null version is logged as Unknown rather than failing the connection.
            var versionStr = version != null ? $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}" : "Unknown";
            Logger.Instance.Info("Intelligaze version - " + versionStr);

            AleaWrapper.HideStatusWindow();

            AleaWrapper.FixationReceived += HandleFixationReceived;
            _blinkDetector.BlinkDetected += HandleBlinkDetected;

            LoadCalibration();

            return AleaWrapper.IsApiOpen;
        }

        /// <inheritdoc />
        protected override void Disconnect()
        {
            AleaWrapper.FixationReceived -= HandleFixationReceived;
            _blinkDetector.BlinkDetected -= HandleBlinkDetected;
            AleaWrapper.CloseApi();
        }

        /// <summary>
        /// Sets the level of smoothing to be applied to the <see cref="EyeGazeDeviceBase.FrameReceived"/> event.
        /// </summary>
        /// <param name="smoothing">The smoothing criteria to be used.</param>
        public void SetSmoothing(EyeGazeSmoothing smoothing)
        {
            // Each level builds a new smoother, so switching discards points gathered so far;
            // Maximum keeps points for 1000 ms and MoreSmoothing for 500 ms, and any other value
            // turns smoothing off.
            switch (smoothing)
            {
                case EyeGazeSmoothing.Maximum:
                    _smoother = new GazeSmoother
                    {
                        DeviationConst = 5,
                        MaxPointAge = TimeSpan.FromMilliseconds(1000),
                    };
                    break;
                case EyeGazeSmoothing.MoreSmoothing:
                    _smoother = new GazeSmoother
                    {
                        DeviationConst = 7,
                        MaxPointAge = TimeSpan.FromMilliseconds(500),
                    };
                    break;
                case EyeGazeSmoothing.NoSmoothing:
                default:
                    _smoother = null;
                    break;
            }
        }

        /// <summary>
        /// Sets the calibration options to be used by the AleaDevice.
        /// </summary>
        /// <param name="calibrationProfileName">The calibration profile name that should be used.</param>
        /// <param name="enableCalibrationLoading">If true then calibration data will be loaded, otherwise it will remain unchanged.</param>
        public void SetCalibrationOptions(string calibrationProfileName, bool enableCalibrationLoading)
        {
            // Unchanged settings return early, so repeated calls do not reload calibration; while
            // disconnected the values are only stored and take effect when Connect calls
            // LoadCalibration.
            if (_calibrationProfileName == calibrationProfileName && _isCalibrationLoadingEnabled == enableCalibrationLoading)
            {
                return;
            }

            _calibrationProfileName = calibrationProfileName;
            _isCalibrationLoadingEnabled = enableCalibrationLoading;

            Logger.Instance.Trace($"Alea calibration settings changed to LoadingEnabled:{_isCalibrationLoadingEnabled} ProfileName:\"{_calibrationProfileName}\"");

            if (Status == EyeGazeDeviceStatus.Connected)
            {
                LoadCalibration();
            }
        }

        /// <summary>
        /// Save the current calibration to a file.
        /// </summary>
        public void SaveCalibration()
        {
            AleaWrapper.SaveCalibration(_calibrationProfileName);
        }

        /// <summary>
        /// Loads the calibration from the file.
        /// </summary>
        public void LoadCalibration()
        {
            if (_isCalibrationLoadingEnabled)
            {
                AleaWrapper.LoadCalibration(_calibrationProfileName);
            }
        }

        private void HandleFixationReceived(ref Fixation data, IntPtr userData)
        {
            DateTime timeStamp = DateTime.Now;

            Point pointOnScreen = new Point(data.positionX, data.positionY);

            // Read once into a local so a concurrent SetSmoothing cannot swap or null it between
            // the check and its use.
            var smoother = _smoother;
            if (smoother != null)
            {
                // Uses the larger side of the primary monitor, e.g. 1920 for a 1920 x 1080
                // display.
                smoother.ScreenSize = Math.Max(PrimaryMonitorBounds.Width, PrimaryMonitorBounds.Height);
                smoother.AddPoint(pointOnScreen, timeStamp);
                pointOnScreen = smoother.GazePoint;
            }

            // Valid only when dispersion is positive on both axes; invalid fixations are still
            // stored with their position.
            var isValid = data.dispersionX > 0 && data.dispersionY > 0;
            SetFrame(CreateFrameEventArgs(timeStamp, isValid, new Point(pointOnScreen.X, pointOnScreen.Y)));
        }

        private void HandleBlinkDetected(object sender, ValueEventArgs<Common.Point> e) { SetFrame(null); }

        private readonly object _frameLock;
        private readonly EventWaitHandle _waitHandle;
        private readonly AleaBlinkDetector _blinkDetector;

        private FrameEventArgs _frame;
        private GazeSmoother _smoother;

        private string _calibrationProfileName;
        private bool _isCalibrationLoadingEnabled;
    }
}
