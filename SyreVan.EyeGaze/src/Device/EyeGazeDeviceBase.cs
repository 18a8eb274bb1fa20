using System;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.EyeGaze.Device
{
    public abstract class EyeGazeDeviceBase : IEyeGazeDevice, IFrameFetcher, IDeviceStatus
    {
        #region Abstract
        /// <summary>
        /// Called when the camera should connect.  Return true if the camera successfully connects.
        /// </summary>
        protected abstract bool Connect();

        /// <summary>
        /// Called after each successful connection to the camera.
        /// </summary>
        protected abstract void OnSuccessfulConnection();

        /// <summary>
        /// Called when the camera should disconnect.
        /// </summary>
        protected abstract void Disconnect();
        #endregion

        public bool IgnoreMonitorFrames { get; set; }

        #region IEyeGazeDevice Members
        public event EventHandler<FrameEventArgs> FrameReceived;
        public event EventHandler<ValueEventArgs<EyeGazeDeviceStatus>> ConnectionStatusChanged;

        public Task<EyeGazeDeviceProperties> GetCameraProperties()
        {
            return _getCameraPropertiesCompletionSource.Task;
        }

        // Fires the ConnectionStatusChanged event.
        public EyeGazeDeviceStatus Status
        {
            get => _status;
            private set
            {
                if (_status == value) return;

                lock (_statusLock)
                {
                    _status = value;

                    ConnectionStatusChanged?.Invoke(this, new ValueEventArgs<EyeGazeDeviceStatus>(Status));
                }
            }
        }

        protected void Reconnect()
        {
            Logger.Instance.InfoFormat("Eye gaze device - attempting to reconnect, current status = {0}",
                                       Enum.GetName(typeof (EyeGazeDeviceStatus), Status));

            switch (Status)
            {
                // We've already disconnected, so just Start()
                case EyeGazeDeviceStatus.Disconnected:
                    Start();
                    break;

                // We're connected, so set the status to connecting.
                // We don't need to start anything, because this value is continually checked while we're connected.
                case EyeGazeDeviceStatus.Disconnecting:
                case EyeGazeDeviceStatus.Connected:
                    Status = EyeGazeDeviceStatus.Connecting;
                    _attemptConnection = true;
                    break;
            }
        }

        protected static TimeSpan _connectionCheckFrequency = TimeSpan.FromSeconds(10);

        // Waits until the device indicates it is disconnected, giving up after 6 seconds
        void WaitUntilDisconnected()
        {
            if (Status != EyeGazeDeviceStatus.Disconnected)
            {
                Logger.Instance.InfoFormat("{0} eye gaze device - WaitUntilDisconnected, currently {1}", GetType(), Enum.GetName(typeof(EyeGazeDeviceStatus), Status));
            }
            var now = DateTime.Now;
            while (Status != EyeGazeDeviceStatus.Disconnected && (DateTime.Now - now) < TimeSpan.FromSeconds(6))
            {
                Task.Delay(100).Wait();
            }
            if (Status != EyeGazeDeviceStatus.Disconnected)
            {
                Logger.Instance.ErrorFormat("{0} WaitUntilDisconnected timed out Status = {1}", GetType(), Enum.GetName(typeof(EyeGazeDeviceStatus), Status));
            }
        }

        public void Start()
        {
            if (Status == EyeGazeDeviceStatus.Connected || Status == EyeGazeDeviceStatus.Connecting)
            {
                return;// don't need to do anything, we should connect on our own
            }

            Task.Run(() =>
            {
                WaitUntilDisconnected();
                lock (_statusLock)
                {
                    if (Status != EyeGazeDeviceStatus.Disconnected)
                    {
                        // In this case, the device device already moved to either connecting or disconnecting 
                        // and we should just return
                        return;
                    }
                    Status = EyeGazeDeviceStatus.Connecting;
                }

                try
                {
                    _attemptConnection = true;

                    while (_attemptConnection)
                    {
                        Logger.Instance.InfoFormat("{0} eye gaze device attempting connection", GetType());
                        _attemptConnection = false;
                        Status = EyeGazeDeviceStatus.Connecting;

                        Status = Connect() && Status == EyeGazeDeviceStatus.Connecting
                                 ? EyeGazeDeviceStatus.Connected : EyeGazeDeviceStatus.Disconnecting;


                        if (Status == EyeGazeDeviceStatus.Connected)
                        {
                            Logger.Instance.InfoFormat("{0} eye gaze device connected", GetType());

                            if (_frameCancellationTokenSource != null)
                                _frameCancellationTokenSource.Dispose();

                            _frameCancellationTokenSource = new CancellationTokenSource();

                            // Set the camera properties before OnSuccessfulConnection because it will attempt to retrieve the properties
                            _getCameraPropertiesCompletionSource.TrySetResult(EyeGazeDeviceProperties);

                            // connection is successful, calling back to subclass
                            OnSuccessfulConnection();
                        }

                        // Perform any cleanup that is necessary before reconnecting or disconnecting
                        // This may also include waiting for frames to stop, since we need to be sure about what is in scope.
                        EndConnection();
                    }
                }
                catch (Exception e)
                {
                    // Something bad happened, but we'll just make it look like a disconnect, that'll force a reconnect
                    Logger.Instance.Error("Eye gaze connection failed - " + e);
                }


                try
                {
                    // If the while loop above exited normally, then we're disconnected, and this does nothing
                    // But if our thread was killed because of an exception, make sure we stop camera services
                    Logger.Instance.InfoFormat("{0} eye gaze device disconnecting", GetType());
                    Disconnect();
                    Logger.Instance.InfoFormat("{0} eye gaze device disconnected", GetType());
                }
                catch (Exception e)
                {
                    // Just throw this out, if the camera didn't cooperate, there's nothing we can do about it at this point.
                    Logger.Instance.Error("Eye gaze disconnection failed - " + e);
                }

                Status = EyeGazeDeviceStatus.Disconnected;
            });
        }

        protected void ValidateConnection()
        {
            var nowDateTime = DateTime.Now;
            var timeSinceLastCheck = nowDateTime - _timeStamp;
            if (timeSinceLastCheck > _connectionCheckFrequency )
            {
                _timeStamp = nowDateTime;
                if (!IsConnectedInternal())
                {
                    Logger.Instance.ErrorFormat("Eye gaze device {0} failed connection validation, waiting to reestablish connection", GetType().Name);

                    while(DateTime.Now - _timeStamp < _connectionCheckFrequency )
                    {
                        if (IsConnectedInternal())
                        {
                            Logger.Instance.ErrorFormat("Eye gaze device {0} reestablished connection, finished connection validation", GetType().Name);
                            // We got the connection back, most likely just glitchy.
                            return;
                        }
                        Task.Delay(500).Wait();
                    }

                    Logger.Instance.ErrorFormat("Eye gaze device {0} did not reestablish connection, Reconnect()", GetType().Name);
                    Reconnect();
                }
            }
        }

        protected void ValidateConnectionNow()
        {
            _timeStamp = DateTime.Now - _connectionCheckFrequency;
        }
        #endregion

        // Raises FrameReceived, ignoring cancellation of frame processing.
        protected void FireFrameReceived(FrameEventArgs args)
        {
            try
            {
                FrameReceived?.Invoke(this, args);
            }
            catch (OperationCanceledException)
            {
                Logger.Instance.Info("Frame processing cancelled for " + GetType().Name);
            }
        }

        protected bool CanFireFrameReceived => FrameReceived != null;

        /// <summary>True to keep trying, false to give up</summary>
        protected bool _attemptConnection;

        EyeGazeDeviceProperties EyeGazeDeviceProperties { get; } = new EyeGazeDeviceProperties();

        readonly TaskCompletionSource<EyeGazeDeviceProperties> _getCameraPropertiesCompletionSource =
            new TaskCompletionSource<EyeGazeDeviceProperties>();

        IEyeGazeDeviceFactory _eyeGazeDeviceFactory;
        IEyeGazeDeviceFactory EyeGazeDeviceFactory
        {
            get => _eyeGazeDeviceFactory ??
                (_eyeGazeDeviceFactory = ServiceContainer.GlobalInstance.GetServiceOrDefault<IEyeGazeDeviceFactory>());
        }

        public Int32Rect PrimaryMonitorBounds
        {
            get
            {
                if (EyeGazeDeviceFactory == null)
                    return Int32Rect.Empty;
                return _eyeGazeDeviceFactory.PrimaryMonitorBounds;
            }
        }

        /// <summary>
        /// Stops the device from running. 
        /// This does not wait until the device has finished running before returning.
        /// </summary>
        public void Stop()
        {
            Stop(false);
        }

        public void Stop(bool waitUntilFinished)
        {
            if (Status != EyeGazeDeviceStatus.Disconnected)
            {
                Logger.Instance.Info(string.Format("Trying to stop {0} service, will wait until finished = {1}",
                    GetType().Name, waitUntilFinished));

                Status = EyeGazeDeviceStatus.Disconnecting;

                _frameCancellationTokenSource?.Cancel();
            }

            if (waitUntilFinished)
            {
                WaitUntilDisconnected();
            }
        }
        #region Constructor, Members, and Fields
        protected CancellationTokenSource _frameCancellationTokenSource = new CancellationTokenSource();

        readonly object _statusLock = new object();

        volatile EyeGazeDeviceStatus _status;

        protected EyeGazeDeviceBase(EyeGazeCameraType eyeGazeCameraType)
        {
            EyeGazeDeviceProperties.Brand = eyeGazeCameraType;
        }

        #endregion

        protected virtual FrameEventArgs CreateFrameEventArgs(DateTime timeStamp, bool gazeFound = false,
                                                              Point gazePoint = default)
        {
            return new FrameEventArgs(timeStamp, _frameCancellationTokenSource.Token, gazeFound, gazePoint);
        }

        protected virtual bool IsConnectedInternal()
        {
            return true;
        }

        // "Connect" typically involves waiting for frames to stop being received.
        // So on reconnect, we want to execute some work to wait for frames to clear.
        protected virtual void EndConnection()
        {
        }

        public virtual void RefreshConnection()
        {
        }

        public virtual void PowerStatusChanged(bool goingToSleep)
        {
        }

        public virtual void SetTrackingType(EyeGazeEyeType trackingType)
        {
        }

        public virtual string StatusText => EnumTranslator.GetTranslation(Status);

        DateTime _timeStamp = DateTime.Now;
    }
}
