using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Desktop.Alea;
using SyreVan.EyeGaze.Desktop.EyeTech;
using SyreVan.EyeGaze.Desktop.Irisbond;
using SyreVan.EyeGaze.Desktop.LC;
using SyreVan.EyeGaze.Desktop.MyGaze;
using SyreVan.EyeGaze.Desktop.SeeTech;
using SyreVan.EyeGaze.Desktop.SmartEye;
using SyreVan.EyeGaze.Desktop.Tobii;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
#if WINDOWS
using SyreVan.EyeGaze.Desktop.UI.ViewModels;
using SyreVan.EyeGaze.Desktop.UI.Views;
using SyreVan.Services;
using SyreVan.Threading;
#endif

namespace SyreVan.EyeGaze.Desktop
{
    /// <summary>
    /// The program's eye gaze service: the camera services of every tracker brand, the screen that gaze is
    /// reported on, the app-drawn calibration and the monitors.
    /// </summary>
    public class EyeGazeDeviceFactory : EyeGazeDeviceFactoryBase
    {
        private readonly Int32Rect? _screenBounds;

        /// <param name="hardwareEvents">The computer's power and device changes.</param>
        /// <param name="screenBounds">The screen gaze is reported on; by default the primary screen.</param>
        public EyeGazeDeviceFactory(IHardwareEvents hardwareEvents, Int32Rect? screenBounds = null) : base(hardwareEvents)
        {
            _screenBounds = screenBounds;
            AddCameraService(EyeGazeCameraType.Alea, new AleaCameraService(hardwareEvents));
            AddCameraService(EyeGazeCameraType.Tobii, new TobiiCameraService(hardwareEvents));
            AddCameraService(EyeGazeCameraType.EyeTech, new EyeTechCameraService(hardwareEvents));
            AddCameraService(EyeGazeCameraType.MyGaze, new MyGazeCameraService(hardwareEvents));
            AddCameraService(EyeGazeCameraType.SeeTech, new SeeTechCameraService(hardwareEvents));
            AddCameraService(EyeGazeCameraType.LC, new LCCameraService(hardwareEvents));
            AddCameraService(EyeGazeCameraType.Irisbond, new IrisbondCameraService(hardwareEvents));
            AddCameraService(EyeGazeCameraType.SmartEye, new SECameraService(hardwareEvents));
        }

        /// <summary>The primary screen in pixels (empty where there is no screen).</summary>
        public override Int32Rect PrimaryMonitorBounds => _screenBounds ?? ReadPrimaryScreen();

#if WINDOWS
        /// <summary>Shows the calibration window over the screen until the calibration ends, and gives its result.</summary>
        public override CalibrationResult ShowCalibrationWindow(IEyeGazeCamera camera, IEyeGazeSettings settings, IClientControlledCalibrator calibrator,
            IEnumerable<CalibrationPointResult> recalibrationPoints, ClosableViewModelBase parent, LastCalibrationInfo lastCalibrationInfo = null)
        {
            return ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
            {
                using var viewModel = new EyeGazeCalibrationWindowViewModel(camera, calibrator, settings, recalibrationPoints, lastCalibrationInfo);
                var window = new EyeGazeCalibrationWindowView();
                viewModel.RequestClose += (s, e) =>
                {
                    window.Close();
                    return Task.CompletedTask;
                };
                window.DataContext = viewModel;
                window.ShowDialog();
                return viewModel.Result;
            });
        }

        protected override MonitorViewModelBase CreateVideoMonitorViewModel(IVideoEyeGazeMonitor videoMonitor, bool usePositioningGuideStyle)
        {
            return new EyeGazeVideoMonitorViewModel(videoMonitor, usePositioningGuideStyle);
        }
#else
        /// <summary>
        /// Without a screen, runs the app-drawn calibration as the calibration window does, until the calibrator
        /// gives its result: the targets are logged, the data of the last calibration is collected meanwhile, and
        /// losing the camera cancels it.
        /// </summary>
        public override CalibrationResult ShowCalibrationWindow(IEyeGazeCamera camera, IEyeGazeSettings settings, IClientControlledCalibrator calibrator,
            IEnumerable<CalibrationPointResult> recalibrationPoints, ClosableViewModelBase parent, LastCalibrationInfo lastCalibrationInfo = null)
        {
            if (settings.CalibrationDisplay == EyeGazeCalibrationDisplay.Manufacturer)
                throw new ArgumentException("Should not be creating a custom calibration window for a manufacturer calibration type");

            var result = CalibrationResult.None;
            using var closed = new ManualResetEventSlim();
            void OnResult(object sender, CalibrationResult r)
            {
                if (result != CalibrationResult.None) return;
                result = r;
                lastCalibrationInfo?.StopColletingData();
                closed.Set();
            }
            void OnTarget(object sender, TargetChangedEventArgs e) => Logger.Instance.Info($"Calibration target {e.CurrentPoint} at {e.PointPosition}");
            void OnStatus(object sender, ValueEventArgs<EyeGazeDeviceStatus> e)
            {
                if (e.Value != EyeGazeDeviceStatus.Connected) calibrator.CancelCalibration();
            }

            calibrator.CalibrationResultReceived += OnResult;
            calibrator.TargetChanged += OnTarget;
            camera.ConnectionStatusChanged += OnStatus;
            try
            {
                lastCalibrationInfo?.StartColletingData();
                calibrator.ClientControlledCalibration(settings, () => false, recalibrationPoints);
                closed.Wait();
                return result;
            }
            finally
            {
                calibrator.CalibrationResultReceived -= OnResult;
                calibrator.TargetChanged -= OnTarget;
                camera.ConnectionStatusChanged -= OnStatus;
            }
        }

        /// <summary>Without a screen to show video on, a video monitor is shown as this program's own monitor.</summary>
        protected override MonitorViewModelBase CreateVideoMonitorViewModel(IVideoEyeGazeMonitor videoMonitor, bool usePositioningGuideStyle)
        {
            return videoMonitor is ICustomEyeGazeMonitor custom
                ? new EyeGazeCustomMonitorViewModel(custom, usePositioningGuideStyle, EyeGazeMonitorType.FaceMonitor)
                : CreateMonitorViewModel(usePositioningGuideStyle);
        }
#endif

        private static Int32Rect ReadPrimaryScreen()
        {
            try
            {
                return new Int32Rect(0, 0, GetSystemMetrics(SmCxScreen), GetSystemMetrics(SmCyScreen));
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return Int32Rect.Empty;
            }
        }

        private const int SmCxScreen = 0;
        private const int SmCyScreen = 1;

        [DllImport("user32.dll")]
        private static extern int GetSystemMetrics(int index);
    }
}
