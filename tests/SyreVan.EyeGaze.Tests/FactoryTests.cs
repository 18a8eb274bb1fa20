using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;

namespace SyreVan.EyeGaze.Tests
{
    public class FactoryTests : EyeGazeTestBase
    {
        [Fact]
        public void TheFactoryDetectsCreatesAndConfiguresCamerasThroughItsServices()
        {
            SeeTech.Tracker.IsPluggedIn = false;
            Assert.Equal(new[] { EyeGazeCameraType.Tobii }, Service.AutoDetectCameras().Result);

            Settings.LightsEnabled = true;
            Service.ApplySettings(Settings);
            Assert.Same(Settings, Tobii.AppliedSettings);
            Assert.True(Service.SupportsLightsControl(EyeGazeCameraType.Tobii));
            // This type has no registered service, so it is expected to report no lights support.
            Assert.False(Service.SupportsLightsControl(EyeGazeCameraType.EyeTech));
            Assert.Equal(TimeSpan.FromMilliseconds(40), Service.GetTakeLastFrameTime(EyeGazeCameraType.Tobii));

            using var camera = ConnectedCamera();
            Assert.Contains(camera, Service.CurrentCameras);
            Assert.Equal("Connected", camera.StatusText);
            var frames = new List<FrameEventArgs>();
            camera.FrameReceived += (s, f) => frames.Add(f);
            // The sample is queued on the polling tracker and turned into a frame by its polling,
            // so the test waits for the handler instead of checking the list at once.
            Tobii.Tracker.Look(new Point(960, 540));
            WaitUntil(() => frames.Count == 1);
            Assert.Equal(new Point(960, 540), frames[0].GazePoint);

            // Setting the camera's LightsStatus is expected to reach the tracker's ILightsControl,
            // which keeps the value in memory.
            camera.LightsStatus = true;
            Assert.True(Tobii.Tracker.GetLightsStatus());
        }

        [Fact]
        public void NoCameraIsMadeForATypeWithoutAServiceOrByADisposedFactory()
        {
            Settings.SelectedCamera = EyeGazeCameraType.EyeTech;
            // No service is registered for this type, so creation returns null rather than
            // throwing.
            Assert.Null(Service.CreateEyeGazeDevice(Settings));

            Settings.SelectedCamera = EyeGazeCameraType.Tobii;
            // Disposing the factory stops the registered service once, and afterwards even a
            // registered type yields no camera.
            Factory.Dispose();
            Assert.Null(Service.CreateEyeGazeDevice(Settings));
            Assert.Equal(1, Tobii.Stops);
        }

        [Fact]
        public void CleaningUpStopsTheServicesOfTheOtherCameras()
        {
            // With the default type selected, only the other type's service is stopped.
            Service.CleanUpCameras(Settings);
            Assert.Equal(0, Tobii.Stops);
            Assert.Equal(1, SeeTech.Stops);
        }

        [Fact]
        public void EachSmoothingLevelIsOfferedOnceThoughItHasSeveralNames()
        {
            var offered = Service.GetSupportedSmoothingValues(EyeGazeCameraType.Tobii).ToList();
            // Several names share one smoothing value; comparing the list with its Distinct form
            // fails if any value appears twice.
            Assert.Equal(offered.Distinct(), offered);
            Assert.Contains(EyeGazeSmoothing.Low, offered);
            Assert.Equal(5, Service.GetSupportedCalibrationSpeeds(EyeGazeCameraType.Tobii, false).Count());
        }

        [Fact]
        public void TheManufacturersMonitorStaysHiddenWhileAnyHideTokenIsOut()
        {
            // This type's service was built with the manufacturer's window, so the automatic
            // monitor view model is created.
            Settings.SelectedCamera = EyeGazeCameraType.SeeTech;
            using var camera = ConnectedCamera();
            using var monitor = (EyeGazeAutoMonitorViewModel)Service.CreateMonitorViewModel(camera.Monitor, new EyeGazeMonitorDisplayOptions { RequestedType = EyeGazeMonitorType.Automatic });

            monitor.ScreenBounds = new Rect(100, 100, 300, 200);
            // Bounds plus window focus are expected to show the window at exactly those bounds.
            monitor.IsWindowFocused = true;
            Assert.True(SeeTech.MonitorWindow.IsShown);
            Assert.Equal(new Rect(100, 100, 300, 200), SeeTech.MonitorWindow.Position);

            // Each call returns its own token and the window stays hidden until both are disposed,
            // so hiding is counted, not a single flag.
            var first = Service.HideAllAutoMonitors();
            var second = Service.HideAllAutoMonitors();
            Assert.False(SeeTech.MonitorWindow.IsShown);
            first.Dispose();
            Assert.False(SeeTech.MonitorWindow.IsShown);
            second.Dispose();
            Assert.True(SeeTech.MonitorWindow.IsShown);

            // Losing focus hides the window even with no tokens out.
            monitor.IsWindowFocused = false;
            Assert.False(SeeTech.MonitorWindow.IsShown);
        }
    }
}
