/*
 * Tests of the clock's and the timer's commands and live cells in a headless grid. Cells are run
 * by caption. Spoken text is checked in the log after a mark, and live cells' captions are found
 * by their cell subtype. Both tests depend on the real clock: the clock test accepts either side
 * of a minute change, and the timer test sleeps in real time.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>The clock's and the timer's cells and commands.</summary>
    public class ClockTimerTests
    {
        /// <summary>
        /// Single expects exactly one live cell of the given subtype on the grid.
        /// </summary>
        private static string Caption(HeadlessGridWindow window, string liveCell) =>
            window.Viewer.Grid.Cells.Single(c => c.Content.CellSubType == liveCell).Content.CaptionAndImageContent.Caption;

        private static string LiveCell(int x, int y, string type) => SpecialCell(x, y, "LiveCell", type);

        [Fact]
        public async Task TheClockSpeaksTheTimeAndDateAndItsCellsShowThem()
        {
            using var window = await OpenAsync(("Clock", Grid(3, 2,
                Cell(0, 0, "time", Command("ClockSpeakTime")),
                Cell(1, 0, "weekday", Command("ClockSpeakDate", ("dateformatyype", "DayOfWeek"))),
                Cell(2, 0, "day", Command("ClockSpeakDate", ("dateformatyype", "DayOfMonth"))),
                LiveCell(0, 1, "Clock.Digital"),
                LiveCell(1, 1, "Clock.FullDate"))));
            // Expected strings are formatted with the grid set's culture, so they match what the
            // program formats.
            var culture = window.Viewer.GridSet.CultureInfo;
            var timeFormat = culture.GetDigitalClockFormatString();
            var mark = LogMark;

            // Each cell is spoken before the next is touched (a new utterance stops the one before it).
            var before = DateTime.Now;
            window.Execute("time");
            // The time is taken before the command runs. If the minute turns over while speaking,
            // the time at the check is accepted instead.
            Assert.True(WaitForLogSince(mark, $"Speaking '{before.ToString(timeFormat)}'") || LogSince(mark).Contains($"Speaking '{DateTime.Now.ToString(timeFormat)}'"), LogSince(mark));
            window.Execute("weekday");
            Assert.True(WaitForLogSince(mark, $"Speaking '{DateTime.Now.ToString("dddd", culture)}'"), LogSince(mark));
            window.Execute("day");
            Assert.True(WaitForLogSince(mark, $"Speaking '{DateTime.Now.Day.GetFormattedNumberString(string.Empty)}'"), LogSince(mark));
            Assert.Contains(Caption(window, "Clock.Digital"), new[] { before.ToString(timeFormat), DateTime.Now.ToString(timeFormat) });
            // The full date cell is expected to show the grid set culture's long date pattern,
            // "D".
            Assert.Equal(DateTime.Now.ToString("D", culture), Caption(window, "Clock.FullDate"));
        }

        [Fact]
        public async Task TheTimerIsSetChangedStartedPausedResetAndEnds()
        {
            using var window = await OpenAsync(("Timer", Grid(4, 2,
                Cell(0, 0, "start", Command("Timer.Start")),
                Cell(1, 0, "reset", Command("Timer.Reset")),
                Cell(2, 0, "set", Command("Timer.Set", ("m", "0"), ("s", "2"))),
                Cell(3, 0, "more", Command("Timer.Increase", ("m", "1"), ("s", "0"))),
                Cell(0, 1, "less", Command("Timer.Decrease", ("m", "0"), ("s", "30"))),
                LiveCell(1, 1, "Timer.Digital"))));
            var mark = LogMark;
            // Before any command runs, the timer shows 01:00.
            Assert.Equal("01:00", Caption(window, "Timer.Digital"));

            window.Execute("more");
            window.Execute("less");
            // Trace: 01:00 plus one minute is 02:00, and minus 30 seconds is 01:30.
            Assert.Equal("01:30", Caption(window, "Timer.Digital"));
            for (int i = 0; i < 60; i++)
                window.Execute("more");
            // Sixty more minutes would give 61:30, but the caption stops at 59:59.
            Assert.Equal("59:59", Caption(window, "Timer.Digital"));

            window.Execute("start");
            Thread.Sleep(1200);
            // The second start pauses the timer. After 1.2 s running, one whole second has gone,
            // giving 59:58.
            window.Execute("start");
            var paused = Caption(window, "Timer.Digital");
            Assert.Equal("59:58", paused);
            Thread.Sleep(1200);
            // While paused, the caption stays the same.
            Assert.Equal(paused, Caption(window, "Timer.Digital"));

            window.Execute("reset");
            // Reset goes back to the value the timer was set to, 59:59, and not to 01:00.
            Assert.Equal("59:59", Caption(window, "Timer.Digital"));

            window.Execute("set");
            Assert.Equal("00:02", Caption(window, "Timer.Digital"));
            window.Execute("start");
            // The two-second timer ends with a notification that the test waits for in the log.
            Assert.True(WaitForLogSince(mark, "Notification: Timer finished"), LogSince(mark));
            Assert.Equal("00:00", Caption(window, "Timer.Digital"));
        }
    }
}
