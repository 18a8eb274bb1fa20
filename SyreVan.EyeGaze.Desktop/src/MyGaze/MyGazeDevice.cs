/*
 * Drives a USB eye tracker through the static MyGazeWrapper API as an event-driven gaze device.
 * Connect loads the native DLLs and checks for the USB device. It then repeatedly starts the
 * server and connects until it succeeds or 25 seconds pass, and once connected it applies the
 * selected tracking eye and loads calibration. Each sample from the wrapper resets the base timer
 * and, when allowed, becomes frame event args, optionally passed through a smoother. The
 * idle-processor power settings, captured once per process, are re-enabled on connect and restored
 * by Disconnect.
 */
using System;
using System.Drawing;
using System.Threading;
using SyreVan.Common;
using SyreVan.EyeGaze.Desktop.Util;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Util;
using SyreVan.Translation;
using Point = SyreVan.Common.Point;

namespace SyreVan.EyeGaze.Desktop.MyGaze
{
    class MyGazeDevice : EventDrivenEyeGazeDevice
    {
        /// <summary>
        /// Upper bound on the whole retry loop in Connect, measured from the moment Connect begins
        /// rather than per attempt.
        /// </summary>
        private readonly TimeSpan _timeout = TimeSpan.FromSeconds(25);

        //Used to prevent EyeGazeServer from disabling the idle processor - then not allowing screen to be turned off
        private static readonly bool? _defaultProcessIdleDisableAC = PowerManagement.IsProcessIdleDisabledAC;
        /// <summary>
        /// Both values are read once, when the type is first used, so they hold the settings from
        /// before any server start; a null value means Disconnect leaves that setting alone.
        /// </summary>
        private static readonly bool? _defaultProcessIdleDisableDC = PowerManagement.IsProcessIdleDisabledDC;

        /// <summary>
        /// Error message set by Connect; while it is null StatusText falls back to the base text,
        /// which is why Connect clears it first.
        /// </summary>
        private string _statusText;

        public MyGazeDevice() : base(EyeGazeCameraType.UsbCamera)
        {
        }

        /// <summary>
        /// Read both by SetTrackingTypeInternal to configure the tracker and by
        /// OnSampleFrameReceived to choose which eye's gaze becomes the point.
        /// </summary>
        internal EyeGazeEyeType SelectedEyeType { get; set; }

        public override string StatusText
        {
            get { return _statusText ?? base.StatusText; }
        }

        protected override bool Connect()
        {
            // clear error state
            _statusText = null;
            var timeStamp = DateTime.Now;
            var connected = false;

            // Local helper comparing elapsed time since timeStamp against _timeout, shared by the
            // loop condition and the check after the loop.
            bool HaveTimedOut() => DateTime.Now - timeStamp > _timeout;

            // Returns before any device or server work when the DLLs cannot be loaded; no status
            // text is set, so the base text stays.
            if (!MyGazeWrapper.DllHelper.CanLoadDlls())
            {
                Logger.Instance.Info("MyGaze connection attempted but failed to load mygaze .dlls");
                return false;
            }
            
            var usbDevice = MyGazeConnectionHelper.GetUsbDevice();
            if (usbDevice == null)
            {
                _statusText = StringTranslator.T("Device not detected", "MyGaze Error Messages");
                return false;
            }
            Logger.Instance.Info("MyGaze usb device detected - " + usbDevice.Description);

            // activate license for default resolution
            MyGazeWrapper.SetLicense("YOUR_MYGAZE_LICENSE_KEY");

            // Each pass starts the server and then connects. A wrong USB port or an expired
            // license ends Connect at once, and other start codes fall through to the connect
            // attempt. A failed pass sleeps one second, so with quick calls there are about 25
            // passes before the timeout.
            while (!connected && !HaveTimedOut())
            {
                MyGazeReturnCode code;
                // Start runs with the DLL install directory as the current directory, and
                // disposing the helper restores the previous directory.
                using (new TempCurrentDirectory(MyGazeWrapper.DllHelper.InstallDirectory))
                {
                    code = MyGazeWrapper.Start();
                }
                switch (code)
                {
                    case MyGazeReturnCode.ERR_DEVICE_CONNECTED_TO_WRONG_PORT:
                        _statusText = StringTranslator.T("Try another USB port", "MyGaze Error Messages");
                        return false;
                    case MyGazeReturnCode.ERR_LICENSE_EXPIRED:
                        _statusText = StringTranslator.T("MyGaze evaluation expired", "MyGaze Error Messages");
                        return false;
                    case MyGazeReturnCode.RET_SUCCESS:
                    case MyGazeReturnCode.RET_SERVER_IS_RUNNING:
                    case MyGazeReturnCode.ERR_SERVER_NOT_FOUND:
                    case MyGazeReturnCode.ERR_MULTIPLE_DEVICES:
                    case MyGazeReturnCode.ERR_DEVICE_NOT_FOUND:
                    case MyGazeReturnCode.ERR_UNKNOWN:
                        // these are either handled below by a connect calling(success) or will wait for a timeout(all others)
                        break;
                    default:
                        Logger.Instance.Error("MyGazeDevice Unexpected StartServer error code");
                        break;
                }

                code = MyGazeWrapper.Connect();
                switch (code)
                {
                    case MyGazeReturnCode.RET_SUCCESS:
                        // A successful Connect code alone does not count: after half a second
                        // IsConnectedInternal must also report an API connection and a detected
                        // USB device, or the loop tries again.
                        Thread.Sleep(500);
                        connected = IsConnectedInternal();
                        break;
                    case MyGazeReturnCode.ERR_CONNECTION_REFUSED:
                    case MyGazeReturnCode.ERR_SERVER_NOT_RUNNING:
                    case MyGazeReturnCode.ERR_SOCKET_BIND:
                    case MyGazeReturnCode.ERR_SERVER_NOT_FOUND:
                        // will result in a timeout, it's just some transitionary state
                        break;
                }

                if (!connected)
                {
                    Thread.Sleep(1000);
                }
            }

            // The loop ends only when connected or timed out, so this branch covers every failed
            // attempt.
            if (!connected && HaveTimedOut())
            {
                Logger.Instance.Error("MyGaze connection timed out");
                return false;
            }

            // Tracking parameters are applied only once a connection exists, using whatever
            // SelectedEyeType was set beforehand.
            if (connected)
            {
                SetTrackingTypeInternal();
                MyGazeCalibrator.LoadCalibration();
            }
            
            SystemInfoStruct info;
            // System info is only logged; a failed query does not change the result.
            if (MyGazeWrapper.GetSystemInfo(out info))
            {
                Logger.Instance.Info($"MyGaze info: Device:{info.iV_ETDevice} Sample rate:{info.samplerate} API version:{info.API_MajorVersion}.{info.API_MinorVersion}.{info.API_Buildnumber} iV version:{info.iV_MajorVersion}.{info.iV_MinorVersion}.{info.iV_Buildnumber}");
            }

            //EyeGazeServer disables the idle processor - then doesn't allow our screen saver to kick in or turn off monitors
            if (_defaultProcessIdleDisableAC == false)
            {
                // Only a setting that was originally not disabled (false) is forced back to false;
                // originals that were true or unreadable are not touched here.
                Logger.Instance.Info("MyGaze re-enabling idle processor for AC");
                PowerManagement.IsProcessIdleDisabledAC = false;
            }
            if (_defaultProcessIdleDisableDC == false)
            {
                Logger.Instance.Info("MyGaze re-enabling idle processor for DC");
                PowerManagement.IsProcessIdleDisabledDC = false;
            }
            
            // Restarts the base class timer, as each incoming sample also does, before the result
            // is reported.
            ResetTimer();

            Logger.Instance.Info($"MyGaze connected = {connected} connected and took {(DateTime.Now - timeStamp).TotalSeconds} seconds to connect");

            return connected;
        }

        protected override bool IsConnectedInternal()
        {
            // Needs both the API connection report and the USB device presence, so an unplugged
            // device makes this false even if the API reports success.
            return MyGazeWrapper.IsConnected() == MyGazeReturnCode.RET_SUCCESS && MyGazeConnectionHelper.IsUsbDeviceDetected();
        }

        protected override void AttachFrameEventHandlers()
        {
            MyGazeWrapper.SampleFrameReceived += OnSampleFrameReceived;
        }

        protected override void DetachFrameEventHandlers()
        {
            MyGazeWrapper.SampleFrameReceived -= OnSampleFrameReceived;
        }

        private void OnSampleFrameReceived(object sender, SampleStruct e)
        {
            // the device is still alive and has sent data at least so it has not timed out
            ResetTimer();
            
            // The timer is reset above this check, so samples keep the device alive even while
            // frame events are suppressed.
            if (CanFireFrameReceived == false)
            {
                return;
            }

            // An eye counts as found only when all three position coordinates are non-zero; for
            // example, X 0.1, Y 0 and Z 0.6 is not found.
            var leftEyeFound = e.leftEye.eyePositionX != 0.0 && e.leftEye.eyePositionY != 0.0 && e.leftEye.eyePositionZ != 0.0;
            var rightEyeFound = e.rightEye.eyePositionX != 0.0 && e.rightEye.eyePositionY != 0.0 && e.rightEye.eyePositionZ != 0.0;
            // Right and RightSingle use the right eye; every other mode, including both-eyes
            // tracking, uses the left eye's gaze.
            var eye = SelectedEyeType == EyeGazeEyeType.Right || SelectedEyeType == EyeGazeEyeType.RightSingle ? e.rightEye : e.leftEye;
            var rawPoint = new Point(eye.gazeX, eye.gazeY);

            var point = rawPoint;
            var timestamp = DateTime.Now;

            // Copied into a local so the null check and the uses below all see the same instance.
            var smoother = Smoother;
            if (smoother != null)
            {
                // Set before each point is added to the larger primary monitor dimension, for
                // example 1920 for a 1920x1080 screen.
                smoother.ScreenSize = Math.Max(PrimaryMonitorBounds.Width, PrimaryMonitorBounds.Height);
                smoother.AddPoint(point, timestamp);
            }

            // With a smoother the event carries its smoothed GazePoint instead of the raw point,
            // and the frame counts as found when either eye is found.
            var args = CreateFrameEventArgs(timestamp, leftEyeFound || rightEyeFound, smoother != null ? smoother.GazePoint : point);
            args.LeftEyeFound = leftEyeFound;
            args.RightEyeFound = rightEyeFound;
            // Plain average of both eyes' Z positions; for example, 0.6 and 0.5 give 0.55.
            args.NormalizedDistance = (e.leftEye.eyePositionZ + e.rightEye.eyePositionZ) * 0.5;

            FireFrameReceived(args);
        }

        /// <summary>
        /// Stores the mode and pushes it to the tracker at once; Connect also reapplies it after
        /// each connection.
        /// </summary>
        public override void SetTrackingType(EyeGazeEyeType eyeType)
        {
            SelectedEyeType = eyeType;
            SetTrackingTypeInternal();
        }

        private void SetTrackingTypeInternal()
        {
            // Defaults to both eyes with smart binocular, which any mode besides the four below
            // keeps. Left and Right choose an eye but stay binocular, while the Single modes
            // switch to monocular.
            var trackingEye = TrackingEye.ET_PARAM_EYE_BOTH;
            var trackingOption = TrackingOption.ET_PARAM_SMARTBINOCULAR;

            switch (SelectedEyeType)
            {
                case EyeGazeEyeType.Left:
                    trackingEye = TrackingEye.ET_PARAM_EYE_LEFT;
                    break;
                case EyeGazeEyeType.LeftSingle:
                    trackingEye = TrackingEye.ET_PARAM_EYE_LEFT;
                    trackingOption = TrackingOption.ET_PARAM_MONOCULAR;
                    break;
                case EyeGazeEyeType.Right:
                    trackingEye = TrackingEye.ET_PARAM_EYE_RIGHT;
                    break;
                case EyeGazeEyeType.RightSingle:
                    trackingEye = TrackingEye.ET_PARAM_EYE_RIGHT;
                    trackingOption = TrackingOption.ET_PARAM_MONOCULAR;
                    break;
            }

            MyGazeWrapper.SetTrackingParameter(trackingEye, trackingOption);
            // Tracking is resumed after every parameter change, the counterpart of the pause in
            // EndConnection.
            MyGazeWrapper.ContinueEyetracking();
        }

        public GazeSmoother Smoother { get; set; }

        /// <summary>
        /// Reconnects when the device is not Running; otherwise it only validates the current
        /// connection.
        /// </summary>
        public override void RefreshConnection()
        {
            if (Status != EyeGazeDeviceStatus.Running)
            {
                Reconnect();
            }
            else
            {
                ValidateConnectionNow();
            }
        }

        protected override void EndConnection()
        {
            base.EndConnection();
            
            // _attemptConnection belongs to the base class; while it is set the API connection is
            // kept, and only otherwise is tracking paused and the API disconnected.
            var whatIsNext = _attemptConnection ? "will retry" : "Disconnecting from MyGazeApi.dll";
            Logger.Instance.Info("EndConnection() - " + whatIsNext);
            if (_attemptConnection)
            {
                // still attempting a reconnection, so we won't fully give up and quit
                return;
            }
            MyGazeWrapper.PauseEyetracking();
            MyGazeWrapper.Disconnect();
        }

        /// <summary>
        /// Shuts down the API and kills its server process, then restores each idle-processor
        /// setting whose original value was read and now differs.
        /// </summary>
        protected override void Disconnect()
        {
            MyGazeWrapper.Quit();
            MyGazeConnectionHelper.KillEyeGazeServer();

            //restore the idle processor setting to whatever it was initially
            if (_defaultProcessIdleDisableAC.HasValue)
            {
                if (_defaultProcessIdleDisableAC != PowerManagement.IsProcessIdleDisabledAC)
                {
                    PowerManagement.IsProcessIdleDisabledAC = _defaultProcessIdleDisableAC;
                }
            }
            if (_defaultProcessIdleDisableDC.HasValue)
            {
                if (_defaultProcessIdleDisableDC != PowerManagement.IsProcessIdleDisabledDC)
                {
                    PowerManagement.IsProcessIdleDisabledDC = _defaultProcessIdleDisableDC;
                }
            }
        }
    }
}
