/*
 * Wraps one device with its calibrator, monitor and optional blink detector, and forwards status,
 * events and light control to that device. Every subscription made in the constructor is
 * registered as a disposable, so disposing the camera unhooks it. Each frame the device raises is
 * passed to the blink detector when that detector is a GenericBlinkDetector. Device calls go
 * through TryWithLogging, which logs exceptions instead of letting them propagate.
 */
namespace SyreVan.EyeGaze.Device
{
    using System;
    using System.Threading.Tasks;
    using Calibration;
    using ComponentModel;
    using Common;
    using Monitor;
    using Util;

    public class EyeGazeCamera : DisposableBase, IEyeGazeCamera
    {
        private readonly IEyeGazeDevice _device;
        private readonly IBlinkDetector _blinkDetector;

        /// <summary>
        /// Null when there is no detector or it is another type. Only a GenericBlinkDetector gets
        /// frames pushed from HandleFrameReceived.
        /// </summary>
        private GenericBlinkDetector GenericBlinkDetector => _blinkDetector as GenericBlinkDetector;

        public ICalibratable Calibrator { get; }
        public IEyeGazeMonitor Monitor { get; }

        public EyeGazeDeviceStatus Status => _device.Status;
        public string StatusText => _device.StatusText;
        public Task<EyeGazeDeviceProperties> GetCameraProperties => _device.GetCameraProperties();

        public EyeGazeCamera(IEyeGazeDevice device, ICalibratable calibrator, IEyeGazeMonitor monitor, IBlinkDetector blinkDetector, IHardwareEvents powerEvents = null)
        {
            // Device, calibrator and monitor are required and throw ArgumentException when null.
            // The blink detector and the power events may be null.
            _device = device ?? throw new ArgumentException($"{nameof(IEyeGazeDevice)} can not be null");
            Calibrator = calibrator ?? throw new ArgumentException($"{nameof(ICalibratable)} can not be null");
            Monitor = monitor ?? throw new ArgumentException($"{nameof(IEyeGazeMonitor)} can not be null");
            _blinkDetector = blinkDetector;

            AddDisposableEventHandler<EventHandler<FrameEventArgs>>(
                h => _device.FrameReceived += h,
                h => _device.FrameReceived -= h,
                HandleFrameReceived
            );

            if (_device is IGazeAwareDevice gazeAwareDevice)
            {
                // The value returned by registration is kept as a disposable, so disposing the
                // camera undoes the registration.
                AddDisposable(GazeAwareApplication.RegisterDevice(gazeAwareDevice));
            }

            if (powerEvents != null)
            {
                // Sleep and wake changes are passed to the device as the event's Sleep flag.
                AddDisposableEventHandler<EventHandler<PowerModeChangedEventArgs>>(
                    h => powerEvents.PowerModeChanged += h,
                    h => powerEvents.PowerModeChanged -= h,
                    (s, e) => _device.PowerStatusChanged(e.Sleep)
                );

                // Any hardware change triggers a refresh, which RefreshConnection skips while the
                // application is not focused.
                AddDisposableEventHandler(
                    h => powerEvents.HardwareChanged += h,
                    h => powerEvents.HardwareChanged -= h,
                    (s, e) => RefreshConnection()
                );
            }
        }

        public void RefreshConnection()
        {
            if (GazeAwareApplication.IsFocused())
            {
                TryWithLogging(_device.RefreshConnection, $"Failed to refresh eye gaze camera connection for {_device.GetType()}");
            }
        }

        public void SetTrackingType(EyeGazeEyeType eyeType)
        {
            TryWithLogging(() => _device.SetTrackingType(eyeType), $"Failed to set tracking type to {Enum.GetName(typeof(EyeGazeEyeType), eyeType)} for {_device.GetType()}");
        }

        public bool LightsStatus
        {
            // Yields false when the device lacks ILightsControl or the call throws, because
            // TryWithLogging returns default(bool).
            get => TryWithLogging(() => (_device as ILightsControl)?.GetLightsStatus() ?? false, $"Failed to get the LED status for {_device.GetType()}");
            // For a device without ILightsControl the null-conditional call makes the set do
            // nothing.
            set => TryWithLogging(() => (_device as ILightsControl)?.SetLightsStatus(value), $"Failed to set the LED status for {_device.GetType()}");
        }

        public event EventHandler<FrameEventArgs> FrameReceived
        {
            add => _device.FrameReceived += value;
            remove => _device.FrameReceived -= value;
        }

        public event EventHandler<ValueEventArgs<EyeGazeDeviceStatus>> ConnectionStatusChanged
        {
            add => _device.ConnectionStatusChanged += value;
            remove => _device.ConnectionStatusChanged -= value;
        }

        /// <summary>
        /// With no blink detector, subscriptions are dropped and the handler never fires.
        /// </summary>
        public event EventHandler<ValueEventArgs<Point>> BlinkDetected
        {
            add
            {
                if (_blinkDetector != null)
                {
                    _blinkDetector.BlinkDetected += value;
                }
            }

            remove
            {
                if (_blinkDetector != null)
                {
                    _blinkDetector.BlinkDetected -= value;
                }
            }
        }

        private void HandleFrameReceived(object sender, FrameEventArgs args)
        {
            GenericBlinkDetector?.CheckForBlink(args);
        }

        /// <summary>
        /// Lets outside code, such as the camera service, run cleanup when this camera is disposed.
        /// </summary>
        public void AddDisposableAction(Action action)
        {
            AddDisposeAction(action);
        }

        /// <summary>
        /// On failure returns default(T), which is false, zero or null depending on T, so callers
        /// cannot tell a failure from a real default result.
        /// </summary>
        public static T TryWithLogging<T>(Func<T> action, string errorMessage)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Logger.Instance.Error($"{errorMessage} - {e}");
                return default;
            }
        }

        public static void TryWithLogging(Action action, string errorMessage)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Logger.Instance.Error($"{errorMessage} - {e}");
            }
        }
    }
}
