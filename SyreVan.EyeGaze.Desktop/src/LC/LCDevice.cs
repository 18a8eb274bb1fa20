/*
 * Polls the LC tracker for gaze frames. Connect checks that the DLLs load and that the version is
 * at least MinimumVersion, then calls Init with a control struct sized to the primary monitor. It
 * retries for up to five seconds. GetFrame reads the newest data set, stops the device when
 * tracking has terminated, and can smooth the point. RefreshConnection restarts a stopped device
 * in the background. _requiresUpdate is shared by Connect, Disconnect and StatusText.
 */
using SyreVan.Common;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Util;
using System;
using System.Threading.Tasks;

namespace SyreVan.EyeGaze.Desktop.LC
{
    class LCDevice : PollingEyeGazeDevice, IGazeAwareDevice
    {
        private static readonly TimeSpan _connectionTime = TimeSpan.FromSeconds(5);
        private const int MinimumVersion = 20160208;

        private bool _requiresUpdate;
        private Task _refreshTask;
        public GazeSmoother Smoother { get; set; }

        public LCDevice()
            : base(EyeGazeCameraType.LCTech)
        {
        }

        protected override bool Connect()
        {
            if (!LCWrapper.DllHelper.CanLoadDlls())
            {
                Logger.Instance.Error("Failed to load LC .dll's");
                return false;
            }

            // When the version is too low, the flag stays set. Disconnect then skips Exit, and
            // StatusText shows the update message.
            _requiresUpdate = LCWrapper.GetVersion() < MinimumVersion;
	        if (_requiresUpdate)
	        {
                Logger.Instance.Error("Newer LC .dlls required");
                return false;
	        }
            var control = new StEgControl
            {
                iNDataSetsInRingBuffer = 60,
                bTrackingActive = true,
                bEgCameraDisplayActive = false,
                iScreenWidthPix = PrimaryMonitorBounds.Width,
                iScreenHeightPix = PrimaryMonitorBounds.Height,
            };
            // NO_ERROR returns true at once. EYEGAZE_ALREADY_RUNNING waits 200 ms before the next
            // try, and any other code retries immediately. Once five seconds have passed, Connect
            // returns false.
            var end = DateTime.UtcNow.Add(_connectionTime);
            while (DateTime.UtcNow < end)
            {
                switch (LCWrapper.Init(ref control))
                {
                    case LCError.NO_ERROR:
                        return true;
                    case LCError.EYEGAZE_ALREADY_RUNNING:
                        Task.Delay(200).Wait();
                        break;
                }
            }
            return false;
        }

        protected override void Disconnect()
        {
	        if (_requiresUpdate)
		        return;
            LCWrapper.Exit();
        }

        public override void RefreshConnection()
        {
            // Only one refresh task runs at a time, and calls made while it is still running do
            // nothing.
            if(_refreshTask != null && !_refreshTask.IsCompleted)
                return;
            _refreshTask = Task.Run(() =>
            {
                // For about eight seconds, the task checks once a second and starts the device
                // whenever it is stopped.
                var end = DateTime.Now.Add(TimeSpan.FromSeconds(8));
                while (end > DateTime.Now)
                {
                    Logger.Instance.Info("Attempting to refresh connection for LC device");
                    if (Status == EyeGazeDeviceStatus.Stopped)
                    {
                        Start();
                    }
                    Task.Delay(TimeSpan.FromSeconds(1)).Wait();
                }
            });
        }

        protected override FrameEventArgs GetFrame()
        {
            // The time is captured before the read and is used for both the smoother and the
            // frame.
            var now = DateTime.Now;
            var result = LCWrapper.GetData(out StEgData data);
            if (result == LCError.TRACKING_TERMINATED)
            {
                // The device stops itself and returns no frame for this poll.
                Stop();
                return null;
            }
            var point = new Point(data.iIGaze, data.iJGaze);
            if (Smoother != null)
            {
                // The smoother gets the larger monitor dimension, so a 1920 by 1080 screen gives
                // 1920.
                Smoother.ScreenSize = Math.Max(PrimaryMonitorBounds.Width, PrimaryMonitorBounds.Height);
                Smoother.AddPoint(point, now);
            }
            // The frame carries the tracker's gaze-found flag and the smoothed point when a
            // smoother is set.
            return CreateFrameEventArgs(now, data.bGazeVectorFound, Smoother != null ? Smoother.GazePoint : point);
        }

        public override string StatusText
        {
            get
            {
                if (_requiresUpdate)
                    return Translation.StringTranslator.T("Software needs updating", "LC Error Messages");
                return base.StatusText;
            }
        }
    }
}
