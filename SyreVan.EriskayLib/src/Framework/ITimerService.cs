/*
 * Abstracts the clock, delays, sleeping and timeout checks, so a substitute can be passed in, as
 * EriskaySwitchOutput's constructor allows.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.EriskayLib.Framework;

public interface ITimerService
{
    DateTime Now { get; }
    Task Delay(TimeSpan delay, CancellationToken? token = null);
    void Sleep(int millisecondsTimeout);
    bool IsTimedOut(DateTime timeout);
}
