/*
 * Runs the eye gaze access method against a StandInCameraService. The constructor registers a
 * device factory over that camera in the global service container. It also makes Devices.EyeGaze
 * build a real EyeGazeInputDevice whose calibrations folder is a fresh temporary directory. Tests
 * feed gaze samples to the camera's tracker, then read two things: the gaze dot positions the
 * ScreenPointRenderer reports, queued in _dot, and the activations the grid records. Dwell timing
 * runs on the manual tick, while the blink samples carry their own wall-clock timestamps.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using SyreVan.Common;
using SyreVan.EyeGaze;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Tests;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Services;

namespace SyreVan.Grids.Input.Tests
{
    /// <summary>The eye gaze input device over a stand-in eye tracker (the SyreVan.EyeGaze tests' own), as the hardware layer would make it.</summary>
    public class EyeGazeTests : InputTestBase
    {
        private readonly StandInCameraService _tobii;
        private readonly StandInEyeGazeDeviceFactory _factory;
        /// <summary>
        /// Positions of the gaze dot, filled from the renderer's ScreenPointChanged event and
        /// drained by LookAt.
        /// </summary>
        private readonly ConcurrentQueue<Point> _dot = new ConcurrentQueue<Point>();

        public EyeGazeTests()
        {
            var events = new StandInHardwareEvents();
            _tobii = new StandInCameraService(events, EyeGazeCameraType.Tobii);
            _factory = new StandInEyeGazeDeviceFactory(events, _tobii);
            ServiceContainer.GlobalInstance.AddService<IEyeGazeDeviceFactory>(_factory);
            var calibrations = Directory.CreateTempSubdirectory().FullName;
            Devices.EyeGaze = (settings, targetProvider, timers) =>
            {
                // The user's calibrations live in the data store, which these tests don't open.
                ((TemporaryEyegazeSettings)settings).GetStoredCalibrationsFolderFunc = () => calibrations;
                // The settings the input library passes here must be TemporaryEyegazeSettings, or
                // the cast above throws.
                return new EyeGazeInputDevice(settings, targetProvider, timers, DeviceSettings.EyeGazeMonitorWakeTime);
            };
            Renderer.ScreenPointChanged += (s, e) => _dot.Enqueue(e.Position);
        }

        /// <summary>
        /// Feeds the same point to the tracker and polls every 5 ms until the renderer reports
        /// exactly that point, dropping older positions one per poll. It fails after 5 s of
        /// wall-clock time, and on return the dot has reached the point before any ticked dwell
        /// begins.
        /// </summary>
        private void LookAt(double x, double y)
        {
            var point = new Point(x, y);
            WaitUntil(() =>
            {
                _tobii.Tracker.Look(point);
                return _dot.TryDequeue(out var seen) && seen == point;
            });
        }

        [Fact]
        public void LookingAtACellForTheDwellTimeActivatesIt()
        {
            Enable(new EyeGazeAccessMethod { SelectedCamera = EyeGazeCameraType.Tobii, ShowEyeGazeDot = true });
            Start();

            // (250, 250) falls in column 2, row 2 of the 100-pixel cells, which is c3.
            LookAt(250, 250);
            Wait(1);
            Assert.True(Grid.NothingActivated());
            // Together the two waits put the eye gaze dwell time between 1 s and 1.6 s of ticked
            // time.
            Wait(0.6);
            Assert.Equal("c3", Grid.NextActivation());
        }

        [Fact]
        public void ABlinkClicksTheCellLookedAt()
        {
            Enable(new EyeGazeAccessMethod { SelectedCamera = EyeGazeCameraType.Tobii, ShowEyeGazeDot = true, SelectionMethod = ScreenSelectionMethod.Blink });
            Start();

            // Looks at a2, then closes the eyes for 0.65 s: a blink where the user looked.
            var t = DateTime.Now;
            // 25 samples 50 ms apart: gaze on (150, 50), cell a2, through 200 ms, no gaze point
            // from 250 ms to 850 ms, then the same point again from 900 ms.
            for (var ms = 0; ms <= 1200; ms += 50)
            {
                _tobii.Tracker.Look(new Sample(ms <= 200 ? new Point(150, 50) : ms < 900 ? null : new Point(150, 50), t.AddMilliseconds(ms)));
            }
            // No ticked time passes in this test; NextActivation waits up to 5 s of wall-clock
            // time for the blink's activation.
            Assert.Equal("a2", Grid.NextActivation());
        }

        /// <summary>
        /// The base disposes the input session before the device factory it built its eye gaze
        /// device from.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _factory.Dispose();
        }
    }
}
