/*
 * Device base for cameras that push frames through events. On connection it attaches the frame
 * handlers and then keeps the connecting thread in a loop until the status leaves Connected. Each
 * pass waits, validates the connection and runs optional extra processing, and the handlers are
 * detached afterwards. A one-second timer, which subclasses restart with ResetTimer, sends a
 * no-gaze frame when no frame arrives in time.
 */
namespace SyreVan.EyeGaze.Device
{
    using System;
    using System.Threading.Tasks;
    using System.Timers;
    using Common;

    public abstract class EventDrivenEyeGazeDevice : EyeGazeDeviceBase
    {
        private const double NoFrameTimeMs = 1000;
        private readonly Timer _noFrameTimer;

        protected EventDrivenEyeGazeDevice(EyeGazeCameraType eyeGazeCameraType) : base(eyeGazeCameraType)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the empty frame can
            // arrive on a thread other than the camera's.
            _noFrameTimer = new Timer { Interval = NoFrameTimeMs };
            _noFrameTimer.Elapsed += OnNoFrameTimerTick;
        }
        
        protected sealed override void OnSuccessfulConnection()
        {
            try
            {
                AttachFrameEventHandlers();

                // This blocks the caller for as long as the connection lasts. Status must change
                // elsewhere for the loop to end.
                while (Status == EyeGazeDeviceStatus.Connected)
                {
                    if (DelayBetweenAdditionalProcessing != TimeSpan.Zero)
                    {
                        Task.Delay(DelayBetweenAdditionalProcessing).Wait();
                    }
                    ValidateConnection();
                    AdditionalProcessingOnCameraThread();
                }
            }
            finally
            {
                // In finally so that handlers are removed even if ValidateConnection or the extra
                // processing throws.
                DetachFrameEventHandlers();
            }
        }

        private void OnNoFrameTimerTick(object sender, ElapsedEventArgs e)
        {
            // Stops the timer so that one silence yields one empty frame, not one every second,
            // until ResetTimer runs again.
            _noFrameTimer.Stop();

            FireFrameReceived(CreateFrameEventArgs(DateTime.Now, false, default));
        }

        protected void ResetTimer()
        {
            // Reassigning Interval restarts the countdown of a running System.Timers.Timer, so
            // each call moves the empty-frame deadline a full second later.
            _noFrameTimer.Interval = NoFrameTimeMs;
            _noFrameTimer.Start();
        }

        protected virtual void AdditionalProcessingOnCameraThread() { }

        /// <summary>
        /// Returning TimeSpan.Zero skips the wait, so passes run back to back.
        /// </summary>
        protected virtual TimeSpan DelayBetweenAdditionalProcessing => TimeSpan.FromSeconds(1);

        protected abstract void AttachFrameEventHandlers();
        
        protected abstract void DetachFrameEventHandlers();
    }
}
