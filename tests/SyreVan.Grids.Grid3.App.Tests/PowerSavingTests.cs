/*
 * Starts the program with auto-dim on and a one-minute dim time. It checks that the brightness
 * drops to 10 no sooner than about that minute, and that typing a cell's caption raises it back to
 * 100.
 */
using System;
using System.Diagnostics;

namespace SyreVan.Grids.Grid3.App.Tests
{
    /// <summary>The power-saving timers of the computer's settings, in the program as the README starts it.</summary>
    public class PowerSavingTests
    {
        [Fact]
        public void TheScreenDimsOnceTheDimTimePassesWithoutInputAndATouchBringsItBack()
        {
            using var program = new HeadlessProgram();
            program.Write("Settings/ComputerSettings.xml",
                "<ComputerSettings><AccessDevicesSettings><IsAutoDimEnabled>true</IsAutoDimEnabled><AutoDimTime>00:01:00</AutoDimTime></AccessDevicesSettings>" +
                "<TelemetrySettings><HasTelemetryDialogBeenDisplayed>true</HasTelemetryDialogBeenDisplayed></TelemetrySettings></ComputerSettings>");
            program.Start();
            program.WaitFor("Grid 'Start' of 'Sample'");
            var shown = Stopwatch.StartNew();

            // Allows 90 seconds because the dim itself needs the one-minute idle time.
            program.WaitFor("Screen brightness 10.", seconds: 90);
            // The stopwatch starts only once the first grid is seen, after the idle timer began,
            // so it measures a little less than a minute; 55 seconds leaves room for that.
            Assert.True(shown.Elapsed > TimeSpan.FromSeconds(55), $"Dimmed after {shown.Elapsed}");
            // The restore is searched for only after this mark, among lines logged after the dim.
            var mark = program.Mark;
            program.Type("Thank you");
            program.WaitFor("Screen brightness 100.", mark);
        }
    }
}
