/*
 * Tests the input timers and message batching. One timer comes from a fully started composition
 * root, the advance timer runs on a manual tick so time moves only when the test advances it, and
 * the event aggregator is checked for batching and for delivery on the dispatcher's UI thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using SyreVan.Grids.Grid3.App;
using SyreVan.Grids.Input.Timers;
using SyreVan.Logging;
using SyreVan.Services;

namespace SyreVan.Grids.Input.Tests
{
    public class TimerTests
    {
        [Fact]
        public void TheStartsTimersCompleteOnTheFrameTickAndTheirHandlersMayStopThem()
        {
            // The root gets a fresh temp folder, a logger writing to memory and a headless
            // dispatcher, and must start before the global container can supply the timer factory.
            using var root = new CompositionRoot(Directory.CreateTempSubdirectory().FullName, new DesktopLogger(new StringWriter()), new HeadlessDispatcher());
            Assert.True(root.Start());
            var timers = ServiceContainer.GlobalInstance.GetService<ITimerFactory>();

            using var timer = timers.CreateTimer(TimeSpan.FromMilliseconds(200));
            var completed = new ManualResetEventSlim();
            // Stopping the timer inside its own Completed handler must work; Started is checked
            // false afterwards.
            timer.Completed += (s, e) =>
            {
                timer.Stop();
                completed.Set();
            };
            var clock = Stopwatch.StartNew();
            timer.Start();

            Assert.True(completed.Wait(TimeSpan.FromSeconds(5)), "The timer did not complete");
            // Completion is accepted from 200 ms up to 2 s, which leaves room for it to wait for a
            // frame tick.
            Assert.InRange(clock.Elapsed, TimeSpan.FromMilliseconds(200), TimeSpan.FromSeconds(2));
            Assert.False(timer.Started);
        }

        [Fact]
        public void AnAdvanceTimerRepeatsAtTheSpeedOfTheScanDirection()
        {
            var tick = new ManualTick();
            using var dispatcher = new HeadlessDispatcher();
            using var timers = new TimerFactory(dispatcher, () => tick);
            // Repeats every second while scanning forward and every half second in reverse.
            using var timer = timers.CreateAdvanceTimer(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(0.5));
            var completions = 0;
            timer.Completed += (s, e) => completions++;

            timer.Start();
            // 2.1 seconds forward gives completions at 1 and 2 seconds.
            tick.Advance(TimeSpan.FromSeconds(2.1));
            Assert.Equal(2, completions);

            timer.ScanDirection = Targets.ScanDirection.Reverse;
            // In reverse, 1.1 more seconds at 0.5 each give two more, four in all; at the forward
            // speed there would have been only one.
            tick.Advance(TimeSpan.FromSeconds(1.1));
            Assert.Equal(4, completions);
        }
    
        [Fact]
        public void MessagesArrivingCloseTogetherReachTheUIThreadAsOneBatch()
        {
            using var dispatcher = new HeadlessDispatcher();
            ServiceContainer.GlobalInstance.AddService<Threading.IDispatcher>(dispatcher);
            var batches = new System.Collections.Concurrent.BlockingCollection<(string[] Messages, bool OnUIThread)>();
            // Flushes 100 ms after messages arrive, recording the batch and whether the callback
            // ran on the UI thread.
            var aggregator = new EventAggregator<string>(m => batches.Add((m.ToArray(), dispatcher.CurrentlyOnUIThread)), 100);

            aggregator.QueueMessageReceived("a");
            // The second call comes 50 ms after "a", inside the 100 ms window, so all three
            // messages form one batch and no second batch follows within 300 ms.
            Thread.Sleep(50);
            aggregator.QueueMessagesReceived(new[] { "b", "c" });

            Assert.True(batches.TryTake(out var batch, TimeSpan.FromSeconds(2)));
            Assert.Equal(new[] { "a", "b", "c" }, batch.Messages);
            Assert.True(batch.OnUIThread);
            Assert.False(batches.TryTake(out _, TimeSpan.FromMilliseconds(300)));
        }
    }
}
