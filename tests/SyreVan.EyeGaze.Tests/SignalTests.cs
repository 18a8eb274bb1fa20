/*
 * Unit tests of the signal helpers, run without any device or factory. They cover the gaze
 * smoother, the generic blink detector, last-frame expiry, the quality bands and unit conversion
 * of monitor readings, and how a calibration target is scored. Frames are built by hand from a
 * fixed start time plus millisecond offsets, so each test's timing is exact.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.EyeGaze.Util;

namespace SyreVan.EyeGaze.Tests
{
    public class SignalTests
    {
        /// <summary>
        /// A fixed start keeps timestamps deterministic; only the offsets from it matter.
        /// </summary>
        private static readonly DateTime T0 = new DateTime(2024, 1, 1, 12, 0, 0);

        /// <summary>
        /// Builds a frame at T0 + ms; a null gaze becomes GazeFound false with a default point.
        /// </summary>
        private static FrameEventArgs Frame(int ms, Point? gaze) => new FrameEventArgs(T0.AddMilliseconds(ms), CancellationToken.None, gaze.HasValue, gaze ?? default);

        [Fact]
        public void TheSmootherAveragesSmallMovesFollowsJumpsAndHoldsThroughLostSamples()
        {
            // With no ScreenSize set, the smoother is expected to pass each point straight
            // through.
            var unsized = new GazeSmoother();
            unsized.AddPoint(new Point(1000, 500), T0);
            unsized.AddPoint(new Point(1004, 500), T0.AddMilliseconds(33));
            Assert.Equal(new Point(1004, 500), unsized.GazePoint);

            // With a 2000-wide screen, a 4-pixel move counts as small and is averaged, giving an X
            // strictly between the two samples.
            var smoother = new GazeSmoother { ScreenSize = 2000 };
            smoother.AddPoint(new Point(1000, 500), T0);
            Assert.Equal(new Point(1000, 500), smoother.GazePoint);
            smoother.AddPoint(new Point(1004, 500), T0.AddMilliseconds(33));
            Assert.InRange(smoother.GazePoint.X, 1000.5, 1003.5);

            // A 500-pixel jump is treated as a new position, and the dot goes straight to it.
            smoother.AddPoint(new Point(1500, 500), T0.AddMilliseconds(66));
            Assert.Equal(new Point(1500, 500), smoother.GazePoint);

            // A NaN sample means no gaze; the dot holds its last position.
            smoother.AddPoint(new Point(double.NaN, double.NaN), T0.AddMilliseconds(100));
            Assert.Equal(new Point(1500, 500), smoother.GazePoint);
        }

        [Fact]
        public void TremorReductionHoldsTheDotBackTowardsWhereItWasButNotTheFirstPoint()
        {
            var plain = new GazeSmoother { ScreenSize = 2000 };
            var steady = new GazeSmoother { ScreenSize = 2000, TremorReduction = 0.5 };
            foreach (var smoother in new[] { plain, steady })
            {
                // The first point passes through unchanged in both smoothers, with or without
                // tremor reduction.
                smoother.AddPoint(new Point(1000, 500), T0);
                Assert.Equal(new Point(1000, 500), smoother.GazePoint);
                smoother.AddPoint(new Point(1010, 500), T0.AddMilliseconds(33));
            }
            // Plain smoothing of this 10-pixel move lands about halfway, at 1005 to 1006; tremor
            // reduction 0.5 holds the dot closer to 1000, at 1002 to 1004.
            Assert.InRange(plain.GazePoint.X, 1005, 1006);
            Assert.InRange(steady.GazePoint.X, 1002, 1004);
        }

        [Theory]
        [InlineData(150, false)]
        [InlineData(700, true)]
        [InlineData(2000, false)]
        public void OnlyAGapBetweenTheBlinkBoundsIsABlink(int closedMs, bool isBlink)
        {
            var detector = new GenericBlinkDetector(TimeSpan.FromMilliseconds(400), TimeSpan.FromMilliseconds(1600));
            var blinks = new List<Point>();
            detector.BlinkDetected += (s, e) => blinks.Add(e.Value);
            var ms = 0;
            // Open-eye frames arrive every 50 ms from 0 to 300; the loop leaves ms at 350.
            for (; ms <= 300; ms += 50)
            {
                detector.CheckForBlink(Frame(ms, new Point(ms, 0)));
            }
            // Closed frames run from ms up to ms + closedMs - 100, and the reopening frame comes
            // at ms + closedMs - 50 = 300 + closedMs. So the time from the last open frame at 300
            // to the reopening frame is exactly closedMs: 150, 700 or 2000.
            for (var closed = 50; closed < closedMs; closed += 50)
            {
                detector.CheckForBlink(Frame(ms + closed - 50, null));
            }
            detector.CheckForBlink(Frame(ms + closedMs - 50, new Point(900, 900)));
            // Only 700 ms lies within 400 to 1600. The reported point is the gaze at 100, taken
            // 200 ms before the last open frame, not the reopening gaze.
            Assert.Equal(isBlink ? new[] { new Point(100, 0) } : new Point[0], blinks);
        }

        [Fact]
        public void FramesThatStopForLongerThanABlinkAreNotABlink()
        {
            var detector = new GenericBlinkDetector(TimeSpan.FromMilliseconds(400), TimeSpan.FromMilliseconds(1600));
            var blinks = 0;
            detector.BlinkDetected += (s, e) => blinks++;
            // The last gaze is at 50 and it returns at 800, 750 ms later, which is inside the
            // bounds. But the 700 ms with no frames at all after 100 counts as frames stopping, so
            // no blink is expected.
            detector.CheckForBlink(Frame(0, new Point(1, 1)));
            detector.CheckForBlink(Frame(50, new Point(1, 1)));
            detector.CheckForBlink(Frame(100, null));
            detector.CheckForBlink(Frame(800, new Point(1, 1)));
            Assert.Equal(0, blinks);
        }

        [Fact]
        public void TheLastFrameIsKeptForHalfASecond()
        {
            var storage = new LastFrameStorage();
            // Timestamps are relative to DateTime.Now because age is measured against the clock:
            // 300 ms old is kept, 600 ms old is not.
            var fresh = new AdvancedFrameEventArgs(DateTime.Now.AddMilliseconds(-300), CancellationToken.None);
            storage.SetLastFrame(fresh);
            Assert.Same(fresh, storage.GetLastFrame());
            // A stale frame replaces the fresh one, so the result is null rather than the earlier
            // frame.
            storage.SetLastFrame(new AdvancedFrameEventArgs(DateTime.Now.AddMilliseconds(-600), CancellationToken.None));
            Assert.Null(storage.GetLastFrame());
        }

        [Theory]
        [InlineData(0.3, MonitorInfoQuality.Good)]
        [InlineData(-0.5, MonitorInfoQuality.Acceptable)]
        [InlineData(0.7, MonitorInfoQuality.Poor)]
        public void DistanceQualityBands(double normalizedDistance, MonitorInfoQuality quality)
        {
            // Negative normalised distances are banded too: -0.5 counts as acceptable.
            Assert.Equal(quality, normalizedDistance.ToDistanceQuality());
        }

        [Theory]
        [InlineData(0.8, 85, MonitorInfoQuality.Good)]
        [InlineData(0.5, 55, MonitorInfoQuality.Acceptable)]
        [InlineData(0.0, null, MonitorInfoQuality.Poor)]
        public void EyeVisibilityIsShownInStepsOfFiveWithItsQuality(double visibility, int? shown, MonitorInfoQuality quality)
        {
            // Visibility 0.8 shows as 85 and 0.5 as 55; zero shows no value and poor quality.
            var info = visibility.ToEyeVisibilityInfo();
            Assert.Equal(shown, info.Value);
            Assert.Equal(quality, info.Quality);
        }

        [Theory]
        [InlineData(MonitorDistanceUnit.Metric, "60cm", 60)]
        [InlineData(MonitorDistanceUnit.Imperial, "23in", 23)]
        public void DistancesAreShownInTheChosenUnits(MonitorDistanceUnit unit, string text, int value)
        {
            // The value is in centimetres. Imperial turns 60 cm into 23 in (60 / 2.54 is about
            // 23.6, kept as 23), and the quality carries over unchanged.
            var info = new AdvanceMonitorInfoValue(60, MonitorInfoQuality.Good).ToSpecificUnits(unit);
            Assert.Equal(text, info.Text);
            Assert.Equal(value, info.Value);
            Assert.Equal(MonitorInfoQuality.Good, info.Quality);
        }

        [Theory]
        [InlineData(0.0, 1.0, false)]
        [InlineData(0.02, 0.941192, false)]
        [InlineData(0.1, 0.729, true)]
        [InlineData(1.5, 0.0, true)]
        [InlineData(-0.5, 1.0, false)]
        public void ACalibrationTargetScoresTheCubeOfOneLessItsError(double error, double score, bool isBad)
        {
            // The score is (1 - error)^3: 0.02 gives 0.98^3 = 0.941192 and 0.1 gives 0.729. An
            // error of 1.5 scores 0 and -0.5 scores 1, so the score stays within 0..1. An error of
            // 0.1 already marks a target as bad.
            var result = new CalibrationPointResult(new Point(0.5, 0.5), error);
            Assert.Equal(score, result.Score, 6);
            Assert.Equal(isBad, result.IsBad);
        }
    }
}
