namespace SyreVan.EyeGaze.Desktop
{
    using System;

    using SyreVan.EyeGaze.Device;
    using SyreVan.EyeGaze.Util;

    /// <summary>
    /// Polling eye gaze device.
    /// </summary>
    public abstract class PollingEyeGazeDevice : EyeGazeDeviceBase
    {
        /// <summary>
        /// The time per frame.
        /// </summary>
        protected TimeSpan _timePerFrame = TimeSpan.FromMilliseconds(33);

        /// <summary>
        /// Initializes a new instance of the <see cref="PollingEyeGazeDevice"/> class.
        /// </summary>
        public PollingEyeGazeDevice(EyeGazeCameraType eyeGazeCameraType): base(eyeGazeCameraType)
        {
        }

        /// <summary>
        /// The get frame.
        /// </summary>
        /// <returns>The <see cref="FrameEventArgs"/>.</returns>
        protected abstract FrameEventArgs GetFrame();

        /// <summary>
        /// The on successful connection.
        /// </summary>
        protected sealed override void OnSuccessfulConnection()
        {
            OnSuccessfulConnectionInternal();
            new ActionRepeater(() => Status == EyeGazeDeviceStatus.Connected, CollectData, _timePerFrame).Start();
        }

        private void CollectData()
        {
            ValidateConnection();
            if (!CanFireFrameReceived)
            {
                return;
            }

            FrameEventArgs args = null;
            try
            {
                args = GetFrame();
            }
            catch (Exception e)
            {
                Logger.Instance.Error($"Eye gaze device {GetType()}" + $" failed to get frame - {e}");
            }

            if (args == null)
            {
                return;
            }

            FireFrameReceived(args);
        }

        /// <summary>
        /// The on successful connection.
        /// </summary>
        protected virtual void OnSuccessfulConnectionInternal()
        {
        }
    }
}
