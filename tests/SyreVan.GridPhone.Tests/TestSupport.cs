/*
 * Test helpers for driving the phone link without real waiting. VirtualClock is an ITimerService
 * whose Delay and Sleep return at once and push its time forward. CapturingLogger registers itself
 * as the global ILogger and stamps each line with TimerService.Now. While a ClockScope holds a
 * VirtualClock, those stamps are therefore virtual times. Pump drives a connection's
 * ProcessConnection until a condition holds, and TestSettings supplies fixed settings. The clock
 * override and the global logger are reached through static entry points, and the assembly
 * attribute stops tests from running in parallel over them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.GridPhone.Framework;
using SyreVan.Logging;
using SyreVan.Services;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyreVan.GridPhone.Tests
{
    /// <summary>A clock that moves only when it is waited on: every delay and sleep passes at once and moves it on.</summary>
    public class VirtualClock : ITimerService
    {
        /// <summary>
        /// Starting value of virtual time; only Advance changes it, so it moves solely by the
        /// delays and sleeps asked of it.
        /// </summary>
        private DateTime _now = new DateTime(2024, 3, 1, 9, 0, 0, DateTimeKind.Utc);

        public DateTime Now
        {
            // Takes the same lock as Advance, so a reader never sees a half-written DateTime.
            get { lock (this) return _now; }
        }

        /// <summary>
        /// Returns an already-completed task, so an awaiting caller continues at once while Now
        /// jumps ahead by the full delay.
        /// </summary>
        public Task Delay(TimeSpan delay, CancellationToken? token = null)
        {
            // A token that is already cancelled gives a cancelled task and leaves the time
            // unchanged.
            if (token?.IsCancellationRequested == true)
                return Task.FromCanceled(token.Value);
            Advance(delay);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Advances first and then yields for one real millisecond, so a loop that polls with Sleep
        /// lets other threads run.
        /// </summary>
        public void Sleep(int millisecondsTimeout)
        {
            Advance(TimeSpan.FromMilliseconds(millisecondsTimeout));
            Thread.Sleep(1);
        }

        /// <summary>
        /// The comparison is strict, so a deadline equal to Now has not yet timed out.
        /// </summary>
        public bool IsTimedOut(DateTime timeout) => Now > timeout;

        public void Advance(TimeSpan time)
        {
            lock (this)
                _now += time;
        }
    }

    /// <summary>Keeps the log lines of a test, with the time of the phone link's clock.</summary>
    public class CapturingLogger : ILogger, IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the logger in place
        /// before this one replaces it.
        /// </summary>
        private readonly ILogger _previous = ServiceContainer.GlobalInstance.GetServiceOrDefault<ILogger>();
        private readonly List<(DateTime Time, string Level, string Message)> _lines = new List<(DateTime, string, string)>();

        /// <summary>
        /// Registering in the constructor means logging goes here from creation until Dispose.
        /// </summary>
        public CapturingLogger() => ServiceContainer.GlobalInstance.AddService<ILogger>(this);

        public List<(DateTime Time, string Level, string Message)> Lines
        {
            // Returns a copy taken under the lock, so a test can enumerate it while other threads
            // go on logging.
            get { lock (_lines) return new List<(DateTime, string, string)>(_lines); }
        }

        /// <summary>
        /// The feature argument is ignored; only the level and message are kept.
        /// </summary>
        public void Trace(string message, string feature = null) => Add("TRACE", message);
        public void Info(string message) => Add("INFO", message);
        public void Warn(string message) => Add("WARN", message);
        public void Error(string message) => Add("ERROR", message);
        public void Error(Exception exception) => Add("ERROR", exception.ToString());
        /// <summary>
        /// string.Format throws FormatException when the arguments don't match the format.
        /// </summary>
        public void DebugFormat(string format, params object[] args) => Add("DEBUG", string.Format(format, args));
        public void InfoFormat(string format, params object[] args) => Add("INFO", string.Format(format, args));
        public void WarnFormat(string format, params object[] args) => Add("WARN", string.Format(format, args));
        public void ErrorFormat(string format, params object[] args) => Add("ERROR", string.Format(format, args));

        private void Add(string level, string message)
        {
            // Reads the time from TimerService, so under a ClockScope with a VirtualClock each
            // line carries virtual time.
            lock (_lines)
                _lines.Add((TimerService.Now, level, message));
        }

        /// <summary>
        /// Registers the logger captured at construction again.
        /// </summary>
        public void Dispose() => ServiceContainer.GlobalInstance.AddService(_previous);
    }
}

namespace SyreVan.GridPhone.Tests
{
    using SyreVan.GridPhone.Utils;

    /// <summary>Runs the phone link's own processing loop, as the phone thread does, until a condition holds.</summary>
    public static class Pump
    {
        public static void Until(IGridPhoneConnection connection, Func<bool> condition, double seconds = 10)
        {
            // The negated condition is passed, so the loop is asked to go on only while the
            // condition is still false, for at most the given seconds.
            connection.ProcessConnection(() => !condition(), TimeSpan.FromSeconds(seconds));
            // Checked once more because the loop can also end when time runs out.
            Assert.True(condition(), "the phone link did not get there in time");
        }

        public static T Run<T>(IGridPhoneConnection connection, Task<T> task)
        {
            Until(connection, () => task.IsCompleted);
            // The task is complete here, so Result does not block; a faulted task rethrows its
            // error.
            return task.Result;
        }

        /// <summary>
        /// The predicate is always true, so the loop runs for the whole span and does not stop
        /// early.
        /// </summary>
        public static void For(IGridPhoneConnection connection, double seconds) =>
            connection.ProcessConnection(() => true, TimeSpan.FromSeconds(seconds));
    }

    /// <summary>Puts a clock in place for the phone link while a test runs and restores the real one after it.</summary>
    public sealed class ClockScope : IDisposable
    {
        public ClockScope(ITimerService clock) => TimerService.OverrideTimerServiceForUnitTesting(clock);

        /// <summary>
        /// Installs a new TimerService rather than whatever was in place before the scope.
        /// </summary>
        public void Dispose() => TimerService.OverrideTimerServiceForUnitTesting(new TimerService());
    }

    /// <summary>
    /// Fixed settings for tests; Address is the only one a test can set.
    /// </summary>
    public class TestSettings : IGridPhoneSettings
    {
        public int AudioOutVolume => 80;
        public string AudioOutDevice => null;
        public string AudioInDevice => null;
        public bool IsScoServerEnabled => true;
        public InTheHand.Net.BluetoothAddress Address { get; set; }
        public SyreVan.GridPhone.WebRtcPort.EchoCancellationMode EchoCancellation => SyreVan.GridPhone.WebRtcPort.EchoCancellationMode.Moderate;
    }
}
