/*
 * Routes all clock reads, delays and sleeps through one static ITimerService, so callers use
 * TimerService.Now and Delay directly while the clock stays replaceable. The default instance
 * implements the interface explicitly over UTC time, Task.Delay and Thread.Sleep, so those members
 * are reachable only through the interface or the static wrappers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.GridPhone.Framework
{
    public class TimerService : ITimerService
    {
        /// <summary>
        /// Shared by the whole process, so replacing it changes timing for every caller at once.
        /// </summary>
        private static ITimerService _service = new TimerService();

        /// <summary>OverrideTimerServiceForUnitTesting</summary>
        /// <remarks>
        /// Overrides the default timer service so that unit tests can simulate TimeSpan delays.
        /// <para />
        /// If this method is called, it should only ever be once to override the service with some sort of
        /// artificial timer service. It is NOT intended to override otherman times in a manner that is safe
        /// when run in multiple threads.
        /// <para />
        /// To avoid other unit tests using the artificial timer service (that was intended to be used by a different unit
        /// test), the overriden value should be restored at the end of each unit test by running:
        ///
        /// TimerService.OverrideTimerServiceForUnitTesting(null);
        /// </remarks>
        public static void OverrideTimerServiceForUnitTesting(ITimerService service) { _service = service ?? new TimerService(); }
        DateTime ITimerService.Now => DateTime.UtcNow;
        Task ITimerService.Delay(TimeSpan delay, CancellationToken? token) => Task.Delay(delay, token ?? CancellationToken.None);
        void ITimerService.Sleep(int millisecondsTimeout) => Thread.Sleep(millisecondsTimeout);
        bool ITimerService.IsTimedOut(DateTime timeout) => DateTime.UtcNow > timeout;


        public static DateTime Now => _service.Now;
        /// <summary>
        /// The default service turns a null token into CancellationToken.None, so that delay cannot
        /// be cancelled.
        /// </summary>
        public static Task Delay(TimeSpan delay, CancellationToken? token = null) => _service.Delay(delay, token);
        public static void Sleep(int millisecondsTimeout) => _service.Sleep(millisecondsTimeout);
        public static bool IsTimedOut(DateTime timeout) => _service.IsTimedOut(timeout);
    }
}
