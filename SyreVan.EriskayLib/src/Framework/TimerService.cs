/*
 * Puts the clock, delays and sleeps behind ITimerService. Static members forward to one
 * replaceable instance so unit tests can swap in a fake. The real implementation uses UTC, and
 * IsTimedOut is true only once the current UTC time is strictly past the deadline.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.EriskayLib.Framework;

public class TimerService : ITimerService
{
  private static ITimerService _service = new TimerService();
  
  // Allows mocking an alternative timer service in unit tests
  internal static void OverrideTimerServiceForUnitTesting(ITimerService service)
  {
    _service = service;
  }

  public static ITimerService Instance => _service;
  DateTime ITimerService.Now => DateTime.UtcNow;
  /// <summary>
  /// A null token is treated as CancellationToken.None, so the delay cannot be cancelled.
  /// </summary>
  Task ITimerService.Delay(TimeSpan delay, CancellationToken? token) => Task.Delay(delay, token ?? CancellationToken.None);
  void ITimerService.Sleep(int millisecondsTimeout) => Thread.Sleep(millisecondsTimeout);
  bool ITimerService.IsTimedOut(DateTime timeout) => DateTime.UtcNow > timeout;
  
  public static DateTime Now => _service.Now;
  public static Task Delay(TimeSpan delay, CancellationToken? token = null) => _service.Delay(delay, token);
  public static void Sleep(int millisecondsTimeout) => _service.Sleep(millisecondsTimeout);
  public static bool IsTimedOut(DateTime timeout) => _service.IsTimedOut(timeout);
}
