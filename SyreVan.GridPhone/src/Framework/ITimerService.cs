/*
 * Abstracts time for waits and timeouts; the default implementation reads UTC, and IsTimedOut
 * compares against it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.GridPhone.Framework
{
    public interface ITimerService
    {
        DateTime Now { get; }

        Task Delay(TimeSpan delay, CancellationToken? token = null);

        void Sleep(int millisecondsTimeout);

        bool IsTimedOut(DateTime timeout);
    }
}
