using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Tests
{
    public class DeviceTests : EyeGazeTestBase
    {
        [Fact]
        public void ACameraDeliversFramesAndBlinksAndPassesOnPowerChanges()
        {
            Settings.UseBlinkDetection = true;
            using var camera = ConnectedCamera();
            var blinks = new ConcurrentQueue<Point>();
            camera.BlinkDetected += (s, e) => blinks.Enqueue(e.Value);
            var frames = 0;
            camera.FrameReceived += (s, f) => frames++;

            // Looks at (100, 100), then at (300, 100) as the eyes start to close; they stay closed for 0.65 s.
            // The blink is placed where the user looked 0.2 s before the gaze was lost.
            var t = DateTime.Now;
            // Samples every 50 ms from 0 to 1200 make 25, matching the 25 frames awaited. Gaze is
            // lost from 250 to 850 ms and back at 900, a closure of 0.65 s. At 50 ms, 0.2 s before
            // the loss, the user looked at (100, 100).
            for (var ms = 0; ms <= 1200; ms += 50)
            {
                Point? gaze = ms <= 200 ? new Point(ms < 100 ? 100 : 300, 100) : ms < 900 ? null : new Point(500, 500);
                Tobii.Tracker.Look(new Sample(gaze, t.AddMilliseconds(ms)));
            }
            WaitUntil(() => frames == 25);
            Assert.Equal(new[] { new Point(100, 100) }, blinks);

            Events.Sleep(true);
            Events.Sleep(false);
            Assert.Equal(new[] { true, false }, Tobii.Tracker.PowerChanges);
        }

        [Fact]
        public void ADeviceThatFailsItsConnectionCheckDisconnectsAndAPlugEventBringsItBack()
        {
            // Set before connecting so the shortened check applies to this camera; the base resets
            // it for every test.
            StandInEyeTracker.ConnectionCheckFrequency = TimeSpan.FromMilliseconds(200);
            using var camera = ConnectedCamera();
            var statuses = new ConcurrentQueue<EyeGazeDeviceStatus>();
            camera.ConnectionStatusChanged += (s, e) => statuses.Enqueue(e.Value);

            // Unplugging makes the next connection check fail.
            Tobii.Tracker.IsPluggedIn = false;
            WaitUntil(() => camera.Status == EyeGazeDeviceStatus.Disconnected);
            Assert.Equal("Failed to connect", camera.StatusText);

            Tobii.Tracker.IsPluggedIn = true;
            // Reconnection waits for the plug event, which also brings exactly one refresh of the
            // tracker.
            Events.PlugChanged();
            WaitUntil(() => camera.Status == EyeGazeDeviceStatus.Connected);
            Assert.Equal(1, Tobii.Tracker.Refreshes);
            Assert.Equal(new[]
            {
                EyeGazeDeviceStatus.Connecting, EyeGazeDeviceStatus.Disconnecting, EyeGazeDeviceStatus.Disconnected,
                EyeGazeDeviceStatus.Connecting, EyeGazeDeviceStatus.Connected,
            }, statuses);
        }

        [Fact]
        public void StoppingDisconnectsAndCancelsTheFramesOfTheConnection()
        {
            using var camera = ConnectedCamera();
            FrameEventArgs frame = null;
            camera.FrameReceived += (s, f) => frame = f;
            Tobii.Tracker.Look(new Point(1, 1));
            WaitUntil(() => frame != null);

            Tobii.Tracker.Stop(true);
            // Asserted without waiting: Stop(true) has disconnected by the time it returns.
            Assert.Equal(EyeGazeDeviceStatus.Disconnected, camera.Status);
            Assert.True(frame.CancellationToken.IsCancellationRequested);
        }

        [Fact]
        public void AnEventDrivenDeviceReportsNoGazeASecondAfterTheLastFrame()
        {
            // Built directly, not through the factory, so only the event-driven tracker itself is
            // under test.
            var tracker = new StandInEventTracker();
            var frames = new ConcurrentQueue<(DateTime Time, bool Found)>();
            tracker.FrameReceived += (s, f) => frames.Enqueue((DateTime.Now, f.GazeFound));
            tracker.Start();
            WaitUntil(() => tracker.Status == EyeGazeDeviceStatus.Connected);

            tracker.Look(new Point(10, 10));
            WaitUntil(() => frames.Count == 2);
            var list = frames.ToList();
            Assert.Equal(new[] { true, false }, list.Select(f => f.Found));
            // The second, not-found frame arrives about a second after the only look, allowing 0.9
            // to 2 seconds.
            Assert.InRange((list[1].Time - list[0].Time).TotalSeconds, 0.9, 2.0);
            tracker.Stop(true);
        }
    }
}
