/*
 * Polls a SeeTech tracker for gaze frames. Connect ensures the SeeTech process is running, retries
 * the library connection for up to a minute, then reapplies the cached blink time and eye type.
 * Those setters only cache their value while the device is neither connected nor connecting. Each
 * GetFrame reads one gaze sample, smooths the raw point when a smoother is set, and raises
 * BlinkDetected when the sample's flags say so. It returns a frame whose validity comes from the
 * gaze-valid flag.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Device;
using Point = SyreVan.Common.Point;
namespace SyreVan.EyeGaze.Desktop.SeeTech
{
   class SeeTechDevice : PollingEyeGazeDevice, IBlinkDetector
    {
        /// <summary>
        /// Serves both as the timeout for each gaze read and as the pause in milliseconds between
        /// connection attempts.
        /// </summary>
        private const int GetGazeTimeout = 100;
        private static readonly TimeSpan _connectionTimeout = TimeSpan.FromMinutes(1);

        private EyeGazeEyeType _trackingType;
        private int _blinkTime;

        internal GazeSmoother Smoother { get; set; }

        public event EventHandler<ValueEventArgs<Point>> BlinkDetected;

        public SeeTechDevice() : base( EyeGazeCameraType.SeeTech)
        {
            // A default smoother exists from construction; the camera service later replaces or
            // clears it.
            Smoother = new GazeSmoother();
        }

        protected override bool Connect()
        {
            bool connected = false;
            DateTime start = DateTime.Now;

            // make sure the exe is running, as it is required for the library to realise what's going on.
            bool exeIsRunning = SeeTechWrapper.StartSeeTechExe();

            if (!exeIsRunning)
            {
                return false;
            }

            // Each failed attempt waits GetGazeTimeout before retrying, so if Connect returns at
            // once, about 600 attempts fit in the one-minute window (60000 / 100).
            while (!connected && DateTime.Now - start < _connectionTimeout)
            {
                SeeTechReturnCode connect = SeeTechWrapper.Connect();
                connected = connect == SeeTechReturnCode.ERR_SUCCESS;
                // Logged at error level on every attempt, including the one that succeeds.
                Logger.Instance.Error("SeeTech camera connecting - " + Enum.GetName(typeof(SeeTechReturnCode), connect));
                if (!connected)
                {
                    Task.Delay(GetGazeTimeout).Wait();
                }
            }

            // Pushes values cached before connecting, since the setters skip the library call
            // unless Status is Connected or Connecting. This runs even when the connection loop
            // timed out.
            SetBlinkTime(_blinkTime);
            SetTrackingType(_trackingType);

            return connected;
        }

        protected override void Disconnect()
        {
            SeeTechWrapper.Disconnect();
        }

        protected override FrameEventArgs GetFrame()
        {
            // Taken before the blocking read, so the frame time and the smoother's point age
            // reflect when the poll began.
            DateTime getStarted = DateTime.Now;
            SeeTechEyeGazeData data = SeeTechWrapper.GetGazeData(true, GetGazeTimeout);

            Point gazePoint;
            if (Smoother != null)
            {
                // Refreshed every frame from the larger side of the primary monitor, so a
                // resolution change applies from the next sample.
                Smoother.ScreenSize = Math.Max(PrimaryMonitorBounds.Width, PrimaryMonitorBounds.Height);
                Smoother.AddPoint(new Point(data.gazePointRaw.x, data.gazePointRaw.y), getStarted);
                gazePoint = Smoother.GazePoint;
            }
            else
            {
                // Without a smoother the library's gazePoint field is used; with one, gazePointRaw
                // feeds the smoother instead.
                gazePoint=new Point(data.gazePoint.x, data.gazePoint.y);
            }
            
            GazeDataFlag eventFlags = (GazeDataFlag) data.EventFlags;

            if (eventFlags.HasFlag(GazeDataFlag.EyeBlinkDetected))
            {
                // Raised from inside GetFrame with a null sender, carrying the possibly smoothed
                // gaze point.
                BlinkDetected?.Invoke(null, new ValueEventArgs<Point>(gazePoint));
            }

            // A blink frame can still be returned invalid, because validity comes only from the
            // GazePointValid flag.
            bool isValid = eventFlags.HasFlag(GazeDataFlag.GazePointValid);

            return CreateFrameEventArgs(getStarted, isValid, gazePoint);
        }

        public void SetBlinkTime(int lowerBoundBlinkTime)
        {
            _blinkTime = lowerBoundBlinkTime;

            if (Status != EyeGazeDeviceStatus.Connected && Status != EyeGazeDeviceStatus.Connecting)
            {
                // hasn't finished connecting, so postpone; SetBlinkTime will be called again on connect
                return;
            }

            var result = SeeTechWrapper.SetBlinkTime(_blinkTime);
            if (result != SeeTechReturnCode.ERR_SUCCESS)
            {
                Logger.Instance.Error("SeeTech failed to set blink time - " + Enum.GetName(typeof(SeeTechReturnCode), result));
            }
        }

        public override void SetTrackingType(EyeGazeEyeType trackingType)
        {
            _trackingType = trackingType;

            if (Status != EyeGazeDeviceStatus.Connected && Status != EyeGazeDeviceStatus.Connecting)
            {
                // hasn't finished connecting, so postpone; SetTrackingType will be called again on connect
                return;
            }

            SeeTechReturnCode result;
            // Left maps to (true, false) and Right to (false, true); Both and any unrecognised
            // value enable both eyes.
            switch (_trackingType)
            {
                case EyeGazeEyeType.Both:
                    result = SeeTechWrapper.SetEyeType(true, true);
                    break;
                case EyeGazeEyeType.Left:
                    result = SeeTechWrapper.SetEyeType(true, false);
                    break;
                case EyeGazeEyeType.Right:
                    result = SeeTechWrapper.SetEyeType(false, true);
                    break;
                default:
                    result = SeeTechWrapper.SetEyeType(true, true);
                    break;
            }

            if (result != SeeTechReturnCode.ERR_SUCCESS)
            {
                Logger.Instance.Error("SeeTech failed to set tracking type - " + Enum.GetName(typeof(SeeTechReturnCode), result));
            }
        }
    }
}
