// Stands in for the concrete eye gaze factory of SyreVan.EyeGaze.Desktop (which registers the real camera drivers and shows
// the WPF calibration window): it registers stand-in camera services through the same base, reports a
// 1920x1080 screen, and runs the app-drawn calibration the way the calibration window does, without drawing.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Tests
{
    public sealed class StandInEyeGazeDeviceFactory : EyeGazeDeviceFactoryBase
    {
        public StandInEyeGazeDeviceFactory(IHardwareEvents hardwareEvents, params StandInCameraService[] services) : base(hardwareEvents)
        {
            foreach (var service in services)
            {
                AddCameraService(service.Type, service);
            }
        }

        public override Int32Rect PrimaryMonitorBounds => new Int32Rect(0, 0, 1920, 1080);

        public List<ClosableViewModelBase> WindowParents { get; } = new List<ClosableViewModelBase>();

        public override CalibrationResult ShowCalibrationWindow(IEyeGazeCamera camera, IEyeGazeSettings settings, IClientControlledCalibrator calibrator,
            IEnumerable<CalibrationPointResult> recalibrationPoints, ClosableViewModelBase parent, LastCalibrationInfo lastCalibrationInfo = null)
        {
            WindowParents.Add(parent);
            var result = new TaskCompletionSource<CalibrationResult>();
            EventHandler<CalibrationResult> onResult = (s, r) => result.TrySetResult(r);
            calibrator.CalibrationResultReceived += onResult;
            try
            {
                lastCalibrationInfo?.StartColletingData();
                calibrator.ClientControlledCalibration(settings, () => false, recalibrationPoints);
                return result.Task.Wait(TimeSpan.FromSeconds(30)) ? result.Task.Result : CalibrationResult.Failed;
            }
            finally
            {
                lastCalibrationInfo?.StopColletingData();
                calibrator.CalibrationResultReceived -= onResult;
            }
        }

        protected override MonitorViewModelBase CreateVideoMonitorViewModel(IVideoEyeGazeMonitor videoMonitor, bool usePositioningGuideStyle)
        {
            throw new NotSupportedException("The stand-in trackers have no video");
        }
    }
}
