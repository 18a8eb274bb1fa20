using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Tests
{
    public class MonitorTests : EyeGazeTestBase
    {
        /// <summary>
        /// One fixed gaze point; these tests look only at eye positions, not where the gaze lands.
        /// </summary>
        private static readonly Point Gaze = new Point(960, 540);

        private EyeGazeCustomMonitorViewModel Monitor(IEyeGazeCamera camera, EyeGazeMonitorType requested) =>
            (EyeGazeCustomMonitorViewModel)Service.CreateMonitorViewModel(camera.Monitor, new EyeGazeMonitorDisplayOptions { RequestedType = requested });

        private void Look(EyeGazeCustomMonitorViewModel monitor, Point? left, Point? right)
        {
            // The current frame is captured before queuing, so the wait ends only once a different
            // frame object has replaced it.
            var frame = monitor.MonitorFrame;
            Tobii.Tracker.Look(Gaze, left, right);
            WaitUntil(() => monitor.MonitorFrame != frame);
        }

        [Fact]
        public void TheFaceMonitorFollowsTheEyesAndWarnsNearTheEdgesOfTheCamerasView()
        {
            using var camera = ConnectedCamera();
            // Basic is requested but the face monitor is expected, so Basic resolves to the face
            // view for this camera.
            using var monitor = Monitor(camera, EyeGazeMonitorType.Basic);
            Assert.Equal(EyeGazeMonitorType.FaceMonitor, monitor.MonitorType);

            // Eyes near the middle of the view give no warnings.
            Look(monitor, new Point(0.4, 0.5), new Point(0.6, 0.5));
            Assert.True(monitor.EyesFound);
            Assert.Null(monitor.WarningMessage);
            Assert.Equal(new Point(0.4, 0.5), monitor.MonitorFrame.LeftEye);
            Assert.Empty(monitor.MonitorFrame.ProximityWarnings);

            // 0.1 is close to the left and top edges, so both warnings appear, in left-then-top
            // order.
            Look(monitor, new Point(0.1, 0.1), new Point(0.3, 0.1));
            Assert.Equal(new[] { MonitorBounds.Left, MonitorBounds.Top }, monitor.MonitorFrame.ProximityWarnings);

            // With the left eye lost, it is drawn where it was last seen from the right eye.
            Look(monitor, null, new Point(0.9, 0.9));
            Assert.False(monitor.MonitorFrame.LeftEyeFound);
            // 0.7 comes from the previous frame, where the left eye was 0.2 left of the right (0.1
            // against 0.3); with the right eye now at 0.9, the left is placed at 0.9 - 0.2 = 0.7,
            // and the Y offset of 0 keeps 0.9.
            Assert.Equal(0.7, monitor.MonitorFrame.LeftEye.X, 6);
            Assert.Equal(0.9, monitor.MonitorFrame.LeftEye.Y, 6);
            // At 0.9 on both axes, the right and bottom edges warn.
            Assert.Equal(new[] { MonitorBounds.Right, MonitorBounds.Bottom }, monitor.MonitorFrame.ProximityWarnings);
        }

        [Fact]
        public void NoEyesAreReportedOnlyAfterASecondWithoutThem()
        {
            using var camera = ConnectedCamera();
            using var monitor = Monitor(camera, EyeGazeMonitorType.EyesMonitor);
            var changes = new List<string>();
            monitor.PropertyChanged += (s, e) => changes.Add(e.PropertyName);
            Look(monitor, new Point(0.4, 0.5), new Point(0.6, 0.5));

            // A single frame without eyes keeps the last eyes on show and EyesFound true.
            Look(monitor, null, null);
            Assert.True(monitor.EyesFound);
            Assert.Equal(new Point(0.4, 0.5), monitor.MonitorFrame.LeftEye);

            // Only after a full second with no eyes does the next empty frame switch to not found,
            // set the warning, and raise a change for WarningMessage.
            System.Threading.Thread.Sleep(1000);
            Look(monitor, null, null);
            Assert.False(monitor.EyesFound);
            Assert.Equal("No eyes detected", monitor.WarningMessage);
            Assert.Contains(nameof(monitor.WarningMessage), changes);
            // With no eyes, no proximity warnings are given.
            Assert.Empty(monitor.MonitorFrame.ProximityWarnings);
        }

        [Fact]
        public void AMonitorTypeTheCameraCannotShowFallsBackToItsFirst()
        {
            using var camera = ConnectedCamera();
            Assert.Equal(new[] { EyeGazeMonitorType.FaceMonitor, EyeGazeMonitorType.EyesMonitor }, Service.GetAvailableMonitorImplementations(camera.Monitor));
            // Camera is not in that list, so the first listed type, the face monitor, is used.
            using var monitor = Monitor(camera, EyeGazeMonitorType.Camera);
            Assert.Equal(EyeGazeMonitorType.FaceMonitor, monitor.MonitorType);
        }

        [Fact]
        public void TheEditModeMonitorShowsAFaceWithoutACamera()
        {
            // A null monitor and null options give the edit-mode view, which shows a fixed face
            // with eyes found and no warning.
            using var monitor = (EyeGazeCustomMonitorViewModel)Service.CreateMonitorViewModel(null, null);
            Assert.True(monitor.EyesFound);
            Assert.Null(monitor.WarningMessage);
            // 0.375, 0.45 is where that fixed face's left eye is drawn.
            Assert.Equal(new Point(0.375, 0.45), monitor.MonitorFrame.LeftEye);
        }
    }
}
