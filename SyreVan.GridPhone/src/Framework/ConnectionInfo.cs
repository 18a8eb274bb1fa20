/*
 * Tracks one service's connection attempts: how many have been made, when the next may start and
 * when a keep-alive is due. Waits grow from 10 seconds up to a 10 minute cap. CanAttemptConnection
 * both checks whether an attempt is allowed and books it. WaitForNextConnectionAttempt blocks
 * until an attempt can be booked, and Reset clears everything. All times come from TimerService,
 * so the clock can be replaced.
 */
using System;

namespace SyreVan.GridPhone.Framework
{
    public class ConnectionInfo
    {
        /// <summary>
        /// Minutes after the last work before a keep-alive falls due.
        /// </summary>
        private const int _keepAliveTimeoutMins = 10;

        private int _connectionAttempts = 0;
        private DateTime _keepAliveTimestamp;
        private DateTime _nextConnectionAttempt;

        /// <summary>
        /// True only while the thread is blocked in the delay inside WaitForNextConnectionAttempt.
        /// </summary>
        internal bool IsWaitingForNextAttempt { get; private set; }

        internal void ResetConnectionAttempts() => _connectionAttempts = 0;

        internal bool CanAttemptConnection()
        {
            if (_nextConnectionAttempt > TimerService.Now)
                return false;

            _connectionAttempts++;
            // The wait is booked at the moment an attempt is granted. The first call passes at
            // once because the timestamp starts at its default, then sets a 10 second wait; the
            // second sets 30 seconds, the third 1 minute and the fourth 2 minutes.
            _nextConnectionAttempt = TimerService.Now.Add(TimeBeforeNextConnectionAttempt(_connectionAttempts));
            return true;
        }

        internal TimeSpan GetTimeBeforeNextConnectionAttempt() => _nextConnectionAttempt - TimerService.Now;

        /// <summary>
        /// Returns true once an attempt is booked or the remaining wait is not positive. Returns
        /// false when the delay is cancelled, and that also wipes all state unless
        /// resetWhenCancelled is false.
        /// </summary>
        internal bool WaitForNextConnectionAttempt(bool resetWhenCancelled = true, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            bool cancelled;
            while (!(cancelled = cancellationToken.IsCancellationRequested) && !CanAttemptConnection())
            {
                var waitTime = GetTimeBeforeNextConnectionAttempt();
                if (waitTime <= TimeSpan.Zero)
                    break;
                try
                {
                    IsWaitingForNextAttempt = true;
                    TimerService.Delay(waitTime, cancellationToken).Wait(cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    if (resetWhenCancelled)
                        Reset();
                    return false;
                }
                finally
                {
                    IsWaitingForNextAttempt = false;
                }
            }

            if (cancelled)
            {
                if (resetWhenCancelled)
                    Reset();
                return false;
            }

            return true;
        }

        internal DateTime UpdateKeepAliveTimestamp(bool workDone)
        {
            if (workDone)
                _keepAliveTimestamp = TimerService.Now.AddMinutes(_keepAliveTimeoutMins);
            return _keepAliveTimestamp;
        }

        internal void Reset()
        {
            _connectionAttempts = 0;
            _keepAliveTimestamp = _nextConnectionAttempt = default;
        }

        private static TimeSpan TimeBeforeNextConnectionAttempt(int connectionAttempts)
            => connectionAttempts switch
            {
                0 => TimeSpan.Zero,
                1 => TimeSpan.FromSeconds(10),
                2 => TimeSpan.FromSeconds(30),
                3 => TimeSpan.FromMinutes(1),
                4 => TimeSpan.FromMinutes(2),
                5 => TimeSpan.FromMinutes(5),
                _ => TimeSpan.FromMinutes(10),
            };
    }
}
