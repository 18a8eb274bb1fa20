/*
 * Exercises the calibration process and the Tobii-type calibrator through the service the test
 * base registers. LookAtTargets subscribes to TargetChanged, so whenever a target appears the
 * tracker receives gaze samples offset from it; that offset drives scores, bad targets and
 * improvement. Tests that never call it leave the user not looking. Other tests drive the
 * calibrator directly to check speed timings, cancellation and a restart during cancellation, and
 * the last one checks the display text of results.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Tests
{
    public class CalibrationTests : EyeGazeTestBase
    {
        /// <summary>The user looks at each target, missing it by the given distance, from 60 cm.</summary>
        private void LookAtTargets(Func<Point, double> miss)
        {
            // Each call adds another handler and nothing here unsubscribes it, so a later call
            // adds to the earlier ones rather than replacing them.
            Tobii.Calibrator.TargetChanged += (s, e) =>
            {
                // Only X is offset, so the miss is horizontal; the miss function receives the
                // target position, letting a test hit some targets and miss others.
                var gaze = new Point(e.PointPosition.X + miss(e.PointPosition), e.PointPosition.Y);
                // Ten samples are sent for each target, synchronously inside the TargetChanged
                // handler.
                for (var i = 0; i < 10; i++)
                {
                    Tobii.Tracker.Look(new Sample(gaze, DateTime.Now, new Point(0.4, 0.5), new Point(0.6, 0.5), 0.1, 60));
                }
            };
        }

        [Fact]
        public void AnAppDrawnCalibrationScoresEachTargetAndSavesTheLastCalibrationInfo()
        {
            using var input = ConnectedCamera();
            // Targets left of X 0.5 are hit exactly and the rest are missed by 0.2.
            LookAtTargets(target => target.X < 0.5 ? 0.0 : 0.2);
            using (var process = Service.GetCalibrationProcess(false, Settings))
            {
                process.Calibrate();
                Assert.Equal(CalibrationResult.ValidCalibration, process.Result);
                process.CalculateCalibration().Wait();
                Assert.Equal(1, Tobii.Calibrator.Calculations);

                Assert.True(process.HasDetailedResults);
                var results = process.GetDetailedResults().OrderBy(r => r.Position.X).ToList();
                // Two targets are shown, (0.1, 0.1) and (0.9, 0.9). A miss of 0 scores 1.0, while
                // a miss of 0.2 scores 0.512 and marks that target bad.
                Assert.Equal(new[] { new Point(0.1, 0.1), new Point(0.9, 0.9) }, results.Select(r => r.Position));
                Assert.Equal(1.0, results[0].Score, 6);
                Assert.Equal(0.512, results[1].Score, 6);
                Assert.Equal(new[] { false, true }, results.Select(r => r.IsBad));
            }

            var info = Service.GetLastCalibrationInfo(Settings);
            // The 60 sent as the distance in every sample comes back as CameraDistance.
            Assert.Equal(60, info.CameraDistance);
            Assert.Equal(85, info.LeftEyeVisibility);
            Assert.True(DateTime.UtcNow - info.TimeStamp < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void ImprovingRecalibratesOnlyTheBadTargetsUntilNoneIsLeft()
        {
            using var input = ConnectedCamera();
            // missBy is captured by the miss lambda, so changing it later changes the misses for
            // targets shown afterwards.
            var missBy = 0.2;
            var shown = new System.Collections.Generic.List<Point>();
            Tobii.Calibrator.TargetChanged += (s, e) => shown.Add(e.PointPosition);
            LookAtTargets(target => target.X < 0.5 ? 0.0 : missBy);
            using var process = Service.GetCalibrationProcess(false, Settings);

            process.ImproveCalibration();
            Assert.Equal(CalibrationResult.UnCalibrated, process.Result);

            process.Calibrate();
            // The full calibration has left (0.9, 0.9) bad; the miss now shrinks to 0.01 and the
            // list is cleared, so only targets shown by the improvement are recorded.
            missBy = 0.01;
            shown.Clear();
            process.ImproveCalibration();
            Assert.Equal(CalibrationResult.ValidCalibration, process.Result);
            Assert.Equal(new[] { new Point(0.9, 0.9) }, shown);
            Assert.DoesNotContain(process.GetDetailedResults(), r => r.IsBad);

            process.ImproveCalibration();
            Assert.Equal(CalibrationResult.NoCalibrationRequired, process.Result);
        }

        [Fact]
        public void TheManufacturersCalibrationRunsWithoutTheWindowAndItsResultIsKept()
        {
            using var input = ConnectedCamera();
            LookAtTargets(target => 0.0);
            Settings.CalibrationDisplay = EyeGazeCalibrationDisplay.Manufacturer;
            using (var process = Service.GetCalibrationProcess(true, Settings))
            {
                process.Calibrate();
                Assert.Equal(CalibrationResult.ValidCalibration, process.Result);
            }
            // With the manufacturer display and true passed, the factory records no window
            // parents: no calibration window was opened.
            Assert.Empty(Factory.WindowParents);
        }

        [Fact]
        public void ACalibrationThatFinishedWithoutAGradeIsSavedAndEndsCleanly()
        {
            using var input = ConnectedCamera();
            // A tracker that only reports that its calibration finished ("Completed").
            LookAtTargets(target => 0.0);
            // The process turns a bare Completed into UnknownCalibration, and its info is found
            // stored once the process has been disposed.
            Tobii.Calibrator.Reports = CalibrationResult.Completed;
            var process = Service.GetCalibrationProcess(false, Settings);
            process.Calibrate();
            Assert.Equal(CalibrationResult.UnknownCalibration, process.Result);
            process.Dispose();
            Assert.NotNull(Service.GetLastCalibrationInfo(Settings));
        }

        [Fact]
        public void WithoutACameraTheCalibrationFailsInsteadOfThrowing()
        {
            // The factory serves only Tobii and SeeTech cameras, so selecting EyeTech leaves no
            // camera; calibrating and improving must then both return Failed without throwing.
            Settings.SelectedCamera = EyeGazeCameraType.EyeTech;
            using var process = Service.GetCalibrationProcess(false, Settings);
            process.Calibrate();
            Assert.Equal(CalibrationResult.Failed, process.Result);
            process.ImproveCalibration();
            Assert.Equal(CalibrationResult.Failed, process.Result);
        }

        [Fact]
        public void AUserWhoNeverLooksFailsTheCalibrationAndNothingIsSaved()
        {
            using var input = ConnectedCamera();
            // Without LookAtTargets no samples arrive: only the first target is shown before the
            // calibration fails, nothing is calculated and no info is saved.
            var shown = 0;
            Tobii.Calibrator.TargetChanged += (s, e) => shown++;
            using (var process = Service.GetCalibrationProcess(false, Settings))
            {
                process.Calibrate();
                Assert.Equal(1, shown);
                Assert.Equal(CalibrationResult.Failed, process.Result);
                process.CalculateCalibration().Wait();
                Assert.Equal(0, Tobii.Calibrator.Calculations);
            }
            Assert.Null(Service.GetLastCalibrationInfo(Settings));
        }

        [Theory]
        [InlineData(EyeGazeCalibrationSpeed.Slowest, 1300, 3500)]
        [InlineData(EyeGazeCalibrationSpeed.Normal, 900, 2100)]
        [InlineData(EyeGazeCalibrationSpeed.Fastest, 500, 700)]
        public void TheSpeedSetsTheFixationAndTransitionTimes(EyeGazeCalibrationSpeed speed, int fixationMs, int transitionMs)
        {
            Settings.CalibrationSpeed = speed;
            // One point keeps the run short; the test then waits up to ten seconds for its result.
            Settings.CalibrationPattern = EyeGazeCalibrationPattern.OnePoint;
            var calibrator = Tobii.Calibrator;
            var done = new TaskCompletionSource<CalibrationResult>();
            calibrator.CalibrationResultReceived += (s, r) => done.TrySetResult(r);
            // The calibrator is started directly, without a connected camera, with a cancel check
            // that always returns false.
            calibrator.ClientControlledCalibration(Settings, () => false, null);
            Assert.Equal(fixationMs, calibrator.FixationTime);
            Assert.Equal(TimeSpan.FromMilliseconds(transitionMs), calibrator.GetTargetTransitionTime(speed));
            done.Task.Wait(TimeSpan.FromSeconds(10));
        }

        [Fact]
        public void CancellingEndsTheCalibrationAsCanceledAndTheNextOneRuns()
        {
            using var input = ConnectedCamera();
            var calibrator = Tobii.Calibrator;
            var results = new System.Collections.Concurrent.ConcurrentQueue<CalibrationResult>();
            calibrator.CalibrationResultReceived += (s, r) => results.Enqueue(r);
            // Kept in a variable so it can be unsubscribed before the second calibration.
            EventHandler<TargetChangedEventArgs> cancel = (s, e) => calibrator.CancelCalibration();
            calibrator.TargetChanged += cancel;
            using (var process = Service.GetCalibrationProcess(false, Settings))
            {
                process.Calibrate();
                Assert.Equal(CalibrationResult.Canceled, process.Result);
                // Cancelling yields two results from the calibrator before the next calibration is
                // started.
                WaitUntil(() => results.Count == 2);

                calibrator.TargetChanged -= cancel;
                LookAtTargets(target => 0.0);
                process.Calibrate();
                Assert.Equal(CalibrationResult.ValidCalibration, process.Result);
            }
        }

        [Fact]
        public void ACalibrationStartedWhileTheLastOneIsStillCancellingRunsOnceItHasEnded()
        {
            using var input = ConnectedCamera();
            LookAtTargets(target => 0.0);
            var calibrator = Tobii.Calibrator;
            var results = new System.Collections.Concurrent.ConcurrentQueue<CalibrationResult>();
            calibrator.CalibrationResultReceived += (s, r) => results.Enqueue(r);
            var restarted = false;
            calibrator.TargetChanged += (s, e) =>
            {
                // The flag limits the cancel-and-restart to the first target; later targets are
                // served by LookAtTargets alone.
                if (restarted) return;
                restarted = true;
                calibrator.CancelCalibration();
                calibrator.ClientControlledCalibration(Settings, () => false, null);
                System.Threading.Thread.Sleep(300); // the cancelled calibration has not ended yet
            };

            calibrator.ClientControlledCalibration(Settings, () => false, null);

            WaitUntil(() => results.Count == 3);
            // The cancelled run gives its two Canceled results before the restarted run ends
            // valid, so the restart waited for the cancelled run to end.
            Assert.Equal(new[] { CalibrationResult.Canceled, CalibrationResult.Canceled, CalibrationResult.ValidCalibration }, results);
        }

        [Theory]
        [InlineData(CalibrationResult.Success, "Success")]
        [InlineData(CalibrationResult.NotAvailable, "UnCalibrated")]
        [InlineData(CalibrationResult.Completed, "Calibration Finished")]
        [InlineData(CalibrationResult.DeviceError, "Failed")]
        public void ACalibrationResultIsShownByItsOwnTextWhicheverNameItWasGiven(CalibrationResult result, string text)
        {
            // Each result, including NotAvailable shown as UnCalibrated and DeviceError shown as
            // Failed, must map to its own display text.
            Assert.Equal(text, SyreVan.Translation.EnumTranslator.GetTranslation(result));
        }
    }
}
