/*
 * Drives an EyeTech tracker through EyeTechWrapper inside the polling device base class. Connect
 * picks and starts a device, loads its calibration and settings, and reads its best distance;
 * after connecting, the lights are restored and a firmware version is read from the model name.
 * Each GetFrame call reads one frame, lets any custom calibration change it, scales the gaze point
 * to the primary monitor, and keeps normalized pupil positions for 100 ms. Distance goes through
 * EyeTechDistanceMonitor. RefreshConnection and PowerStatusChanged handle wake and stalled
 * devices, and every connect path waits while a firmware update runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Desktop.EyeTech
{
    internal class EyeTechDevice : PollingEyeGazeDevice, ILightsControl, IGazeAwareDevice
    {
        /// <summary>
        /// Shared limit for the Connect loop and for the RefreshConnection polling task.
        /// </summary>
        private static readonly TimeSpan _connectionTimeout = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Sentinel id used before a device is found and after Disconnect.
        /// </summary>
        private const int NoDevice = -1;

        /// <summary>
        /// Eye positions older than this are dropped, so an eye lost for under 100 ms still counts
        /// as found at its last position.
        /// </summary>
        private static readonly TimeSpan _maxPointAge = TimeSpan.FromMilliseconds(100);

        private readonly RecentValueCollection<Point> _leftEyePosition;

        private readonly RecentValueCollection<Point> _rightEyePosition;
        private readonly EyeTechDistanceMonitor _distanceMontior;

        private int _deviceId;
        private int _monitorImageWidth;

        internal event EventHandler<FirmwareEventArgs> FirmwareDetected;

        /// <summary>
        /// Not set anywhere in this class; it is a settable property.
        /// </summary>
        internal List<EyeTechCalibrationPointResult> CalibrationResults{get;set;}

        internal EyeTechCustomCalibration CustomCalibration { get; set; }

        internal EyeTechSettings Settings { get; set; }

        internal string LastCalibrationDataPath { get; set; }

        internal string CustomCalibrationPath { get; set; }

        /// <summary>
        /// Read from the device on connect; EyeTechDistanceMonitor centres its ratio on it.
        /// </summary>
        internal double BestDistance { get; private set; }

        internal bool InitialLightState { get; set; }

        internal int Id => _deviceId;

        public bool GetLightsStatus()
        {
            return EyeTechWrapper.GetIndicator(_deviceId);
        }

        public void SetLightsStatus(bool value)
        {
            EyeTechWrapper.SetIndicator(_deviceId, value);
        }

        internal EyeTechDevice() : base(EyeGazeCameraType.EyeTech)
        {
            _deviceId = NoDevice;
            // Sets the base class's inherited frame time to zero.
            _timePerFrame = TimeSpan.FromMilliseconds(0);
            // The monitor keeps this device so it can read BestDistance, which changes on every
            // successful connect.
            _distanceMontior = new EyeTechDistanceMonitor(this);

            _leftEyePosition = new RecentValueCollection<Point>() { MaxPointAge = _maxPointAge };
            _rightEyePosition = new RecentValueCollection<Point>() { MaxPointAge = _maxPointAge };
        }

        /// <summary>
        /// Polls the device status for up to ten seconds. Started means connected. Initialized
        /// waits 500 ms. Any other status tries to start the first device id the wrapper accepts,
        /// then loops to check the status again.
        /// </summary>
        protected override bool Connect()
        {
            if (EyeTechFirmwareUpdate.RunningFirmwareUpdate)
            {
                Logger.Instance.Info($"EyeTech attempting to connect while firmware update is running");
                return false;
            }

            EyeTechWrapper.Enable();

            var endTime = DateTime.UtcNow.Add(_connectionTimeout);

            while (DateTime.UtcNow < endTime)
            {
                var status = EyeTechWrapper.GetDeviceStatus(_deviceId);

                Logger.Instance.Trace("EyeTech connecting - " + Enum.GetName(typeof(QLDeviceStatus), status) );

                switch (status)
                {
                    case QLDeviceStatus.QL_DEVICE_STATUS_STARTED:
                        return true;

                    case QLDeviceStatus.QL_DEVICE_STATUS_INITIALIZED:
                        Task.Delay(500).Wait();
                        break;

                    case QLDeviceStatus.QL_DEVICE_STATUS_UNAVAILABLE:
                    default:
                        {
                            // FirstOrDefault with a predicate and a default returns the first id
                            // for which StartDevice succeeds, or NoDevice when none does.
                            _deviceId = EyeTechWrapper.GetDeviceIds().FirstOrDefault(EyeTechWrapper.StartDevice, NoDevice);

                            if (_deviceId != NoDevice)
                            {
                                // Calibration and settings are applied as soon as a device starts,
                                // before the loop confirms the started status.
                                LoadLastCalibration();
                                EyeTechWrapper.ApplySettingsToDevice(Settings, _deviceId);
                                BestDistance = EyeTechWrapper.QueryBestDistanceFromDevice(_deviceId);
                            }
                            else
                            {
                                Task.Delay(500).Wait();
                            }
                        }
                        break;
                }
            }

            Logger.Instance.Trace($"EyeTech connection timeout");

            return false;
        }

        protected override void OnSuccessfulConnectionInternal()
        {
            SetLightsStatus(InitialLightState);

            var modelName = EyeTechWrapper.GetDeviceInfo(_deviceId).modelName;

            var match = Regex.Match(modelName, @"\d+\.\d+\.\d+\.\d+",RegexOptions.CultureInvariant);
            Logger.Instance.Info($"EyeTech attempting to parse current firmware version from {modelName} - Success:{match.Success}");

            if (match.Success)
            {
                FirmwareDetected?.Invoke(this, new FirmwareEventArgs(new Version(match.Value), EyeGazeCameraType.EyeTech));
            }
        }

        protected override void Disconnect()
        {
            // Stops every device, not just this id, then resets the id so the next Connect starts
            // a fresh search.
            EyeTechWrapper.StopAllDevices();
            EyeTechWrapper.Disable();

            _deviceId = NoDevice;
        }

        public override void SetTrackingType(EyeGazeEyeType trackingType)
        {
            var eyesToUse = EyeTechCameraService.ConvertEyeEnum(trackingType);

            // The settings are only re-imported when the eye choice changes, so calls with the
            // same value cost nothing.
            if (Settings.EyesToUse != eyesToUse)
            {
                Settings.EyesToUse = eyesToUse;
                EyeTechWrapper.ImportSettings(_deviceId, Settings.Id);
            }
        }

        public override void PowerStatusChanged(bool goingToSleep)
        {
            if (goingToSleep)
            {
                Stop();
            }
            else
            {
                RefreshConnection();
            }
        }

        /// <summary>
        /// A saved custom calibration takes priority and is switched on. Without one, the wrapper's
        /// last stored calibration is applied.
        /// </summary>
        internal void LoadLastCalibration()
        {
            CustomCalibration = EyeTechCustomCalibration.LoadCustomCalibrationData(LastCalibrationDataPath,CustomCalibrationPath,this);

            if (CustomCalibration != null)
            {
                CustomCalibration.Enabled = true;
            }
            else
            {
                EyeTechWrapper.ApplyLastCalibration(_deviceId);
            }
        }

        private Task _refreshConnectionTask;

        /// <summary>
        /// Only one refresh task runs at a time, and none starts during a firmware update. The task
        /// polls every 500 ms for up to ten seconds. It stops quietly once the device is started or
        /// the base status is Connecting, and calls Reconnect only when the device reports stopped.
        /// </summary>
        public override void RefreshConnection()
        {
            if (_refreshConnectionTask == null && !EyeTechFirmwareUpdate.RunningFirmwareUpdate)
            {
                Logger.Instance.Info($"EyeTech device RefreshConnection() {EyeTechWrapper.GetDeviceStatus(_deviceId)} && {Status}");
                var refreshTask = Task.Run(() =>
                {
                    var startTime = DateTime.Now;

                    while (true)
                    {
                        var deviceStatus = EyeTechWrapper.GetDeviceStatus(_deviceId);
                        if (deviceStatus == QLDeviceStatus.QL_DEVICE_STATUS_STARTED || Status == EyeGazeDeviceStatus.Connecting)
                        {
                            break;
                        }

                        if (deviceStatus == QLDeviceStatus.QL_DEVICE_STATUS_STOPPED)
                        {
                            Logger.Instance.Info($"EyeTech RefreshConnection() Status=QL_DEVICE_STATUS_STOPPED, Reconnect()");
                            Reconnect();
                            return;
                        }

                        if (DateTime.Now - startTime > _connectionTimeout)
                        {
                            Logger.Instance.Info($"Refresh Eye Tech RefreshConnection() timed out");
                            return;
                        }

                        Thread.Sleep(500);
                    }
                });
                _refreshConnectionTask = refreshTask;
                // Clears the field when the task ends, however it ends, so a later call can start
                // a new refresh.
                refreshTask.ContinueWith(t => _refreshConnectionTask = null);
            }
        }

        protected override FrameEventArgs GetFrame()
        {
            // Reads one frame and its image from the wrapper, passing 50 as the second argument.
            var frameData = EyeTechWrapper.GetFrame(_deviceId, 50, out var imageData);

            // Set once, from the first frame's image width.
            if (_monitorImageWidth == 0)
            {
                _monitorImageWidth = imageData.Width;
            }

            // Runs before the gaze point is scaled, because the two-point calibration rewrites
            // WeightedGazePoint.
            CustomCalibration?.AdjustFrameData(ref frameData);

            Point norgazePoint;

            if (frameData.WeightedGazePoint.Valid)
            {
                // The weighted gaze point is scaled by a hundredth of the monitor size: x = 50 on
                // a 1920 wide monitor gives 960. An invalid point becomes NaN.
                norgazePoint = new Point(frameData.WeightedGazePoint.x * PrimaryMonitorBounds.Width * 0.01,
                    frameData.WeightedGazePoint.y * PrimaryMonitorBounds.Height * 0.01);
            }
            else
            {
                norgazePoint = new Point(Double.NaN, Double.NaN);
            }

            // A pupil x past the image width means the coordinates and the image size disagree, so
            // MonitoDownScale is set to 0 and the settings are re-imported.
            if (frameData.LeftEye.Pupil.x > imageData.Width)
            {
                Logger.Instance.Info($"EyeTech - possibly incorrect monitor down scale, reimporting settings");

                Settings.MonitoDownScale = 0;

                EyeTechWrapper.ImportSettings(_deviceId,Settings.Id);
            }

            var timeStamp = DateTime.UtcNow;

            if (frameData.LeftEye.Found)
            {
                // The pupil is normalized to the image with x mirrored: pupil x 160 in a 640 wide
                // image gives (640 - 160) / 640 = 0.75.
                _leftEyePosition.AddValue(
                    new Point((imageData.Width - frameData.LeftEye.Pupil.x) / imageData.Width, frameData.LeftEye.Pupil.y / imageData.Height),
                    timeStamp);
            }

            if (frameData.RightEye.Found)
            {
                _rightEyePosition.AddValue(
                    new Point((imageData.Width - frameData.RightEye.Pupil.x) / imageData.Width, frameData.RightEye.Pupil.y / imageData.Height),
                    timeStamp);
            }

            // Pruning comes after adding, so an eye found in this frame is always present. Values
            // older than 100 ms go.
            _leftEyePosition.RemoveOldValues(timeStamp);
            _rightEyePosition.RemoveOldValues(timeStamp);

            // The cast holds because CreateFrameEventArgs is overridden below to return
            // EyeTechFrameEventArgs.
            var frameEventArgs = (EyeTechFrameEventArgs)CreateFrameEventArgs(DateTime.Now, frameData.WeightedGazePoint.Valid, norgazePoint);

            // Found flags come from the recent window, not from this frame alone, and the
            // positions fall back to (0,0) when the window is empty.
            frameEventArgs.LeftEyeFound = _leftEyePosition.Any;
            frameEventArgs.RightEyeFound = _rightEyePosition.Any;
            frameEventArgs.LeftEyeDiameter = frameData.LeftEye.PupilDiameter / imageData.Width;
            frameEventArgs.RightEyeDiameter = frameData.RightEye.PupilDiameter / imageData.Width;
            frameEventArgs.NormalizedLeftEye = _leftEyePosition.LastOrDefault(new Point());
            frameEventArgs.NormalizedRightEye = _rightEyePosition.LastOrDefault(new Point());
            frameEventArgs.ImageData = imageData.PixelData;
            frameEventArgs.ImageWidth = imageData.Width;
            frameEventArgs.ImageHeight = imageData.Height;
            // Null when the monitor rejects the reading; otherwise a ratio between -1 and 1.
            frameEventArgs.NormalizedDistance = _distanceMontior.CalculateDistanceRatio(frameData.Distance);
            // Per-eye gaze points are divided by 100, the same scale the two-point calibration
            // works in.
            frameEventArgs.LeftEyeGazePoint = new Point(frameData.LeftEye.GazePoint.x / 100.0f, frameData.LeftEye.GazePoint.y / 100.0f);
            frameEventArgs.RightEyeGazePoint = new Point(frameData.RightEye.GazePoint.x / 100.0f, frameData.RightEye.GazePoint.y / 100.0f);

            return frameEventArgs;
        }

        protected override FrameEventArgs CreateFrameEventArgs(DateTime timeStamp, bool gazeFound = false, Point gazePoint = default)
        {
            return new EyeTechFrameEventArgs(timeStamp, _frameCancellationTokenSource.Token, gazeFound, gazePoint);
        }
    }

    internal class EyeTechFrameEventArgs : FrameEventArgs
    {
        internal Point LeftEyeGazePoint { get; set; }

        internal Point RightEyeGazePoint { get; set; }

        public IntPtr ImageData { get; set; }

        public int ImageWidth { get; set; }

        public int ImageHeight { get; set; }

        public EyeTechFrameEventArgs(DateTime timeStamp, CancellationToken cancellationToken, bool gazeFound = false, Point gazePoint = default) : base(timeStamp, cancellationToken, gazeFound, gazePoint)
        {
        }
    }
}
