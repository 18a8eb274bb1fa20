/*
 * Passes values from any thread to a single background loop that runs an action on only the newest
 * queued value, dropping older ones when the action falls behind. Forward starts the loop on
 * demand and then enqueues. The loop exits after five seconds with no input or on cancellation,
 * and the next Forward starts it again. Counts of processed and dropped values are traced about
 * every ten seconds and when the loop exits. Disposal is set up to cancel the token, which ends
 * both the loop and any pending enqueue.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.InversionOfControl;

namespace SyreVan.Grids.Input.Processors.Util
{
    public class InputThrottle<T> : DisposableBase
    {
        private const int _addTimeoutMs = 500;
        /// <summary>
        /// Idle time after which the loop exits and clears _task, so the next Forward starts a new
        /// loop.
        /// </summary>
        private const int _takeTimeoutMs = 5000;
        private const string _eyeGazeTraceLoggingFeatureKey = "EyeGaze";

        private static readonly TimeSpan _loggingTimeout = TimeSpan.FromSeconds(10);

        private readonly Action<T> _action;
        private readonly BlockingCollection<T> _inputEventQueue;
        private readonly CancellationTokenSource _cancellationTokenSource;

        private Task _task;
        private DateTime _loggingTimestamp;
        private int _processedFrames;
        private int _discardedFrames;

        public InputThrottle(Action<T> action)
        {
            _action = action;
            _inputEventQueue = AddDisposable(new BlockingCollection<T>());
            _cancellationTokenSource = AddDisposable(new CancellationTokenSource());
            // Cancelling on dispose lets the loop and any TryAdd waiting on the token stop through
            // OperationCanceledException.
            AddDisposeAction(_cancellationTokenSource.Cancel);
        }

        public void Forward(T args)
        {
            lock (_inputEventQueue)
            {
                // _task is checked and set under the same lock the loop takes when clearing it, so
                // two concurrent first calls start only one loop.
                if (_task == null)
                {
                    // Run the ThrottleActions loop on a worker thread
                    _task = Task.Run(ThrottleActions);
                }
            }

            try
            {
                // Every failure is logged rather than thrown to the caller; cancellation and
                // disposal errors are dropped silently.
                if (!_inputEventQueue.TryAdd(args, _addTimeoutMs, _cancellationTokenSource.Token))
                {
                    Logger.Instance.Error($"InputThrottle failed forwarding args timed out after {_addTimeoutMs}ms");
                }
            }
            catch (Exception ex)
            {
                if (!IgnoreException(ex))
                {
                    Logger.Instance.Error($"InputThrottle failed to forward args - {ex}");
                }
            }
        }

        private void ThrottleActions()
        {
            try
            {
                Logger.Instance.Trace("InputThrottle entering input throttle loop", _eyeGazeTraceLoggingFeatureKey);
                _loggingTimestamp = DateTime.UtcNow.Add(_loggingTimeout);
                var token = _cancellationTokenSource.Token;
                while (!token.IsCancellationRequested)
                {
                    // Example: if three values arrived while the action ran, two are taken and
                    // counted as discarded, and only the third is processed.
                    while (_inputEventQueue.Count > 1)
                    {
                        // Discard all but the last item in the queue
                        _inputEventQueue.Take(token);
                        _discardedFrames++;
                    }
                    // False means five seconds passed with nothing queued, so the loop ends
                    // instead of waiting indefinitely.
                    if (!_inputEventQueue.TryTake(out var args, _takeTimeoutMs, token))
                    {
                        break;
                    }
                    _action(args);
                    _processedFrames++;
                    if (DateTime.UtcNow > _loggingTimestamp)
                    {
                        LogFrames();
                    }
                }
            }
            catch (Exception ex)
            {
                // ArgumentNullException is left unlogged here, like cancellation and disposal.
                if (!IgnoreException(ex) && ex is not ArgumentNullException)
                {
                    Logger.Instance.Error($"InputThrottle.ThrottleActions loop exiting due to {ex}");
                }
            }
            finally
            {
                lock (_inputEventQueue)
                {
                    _task = null;
                }
                LogFrames();
                Logger.Instance.Trace("InputThrottle exiting input throttle loop", _eyeGazeTraceLoggingFeatureKey);
            }
        }

        private void LogFrames()
        {
            // Adds back any overshoot past the deadline, which was set ten seconds ahead. If now
            // is 2 s past it, elapsed is 12 s, and 240 frames give 20.0fps. If the finally block
            // calls this 4 s after the deadline was set, elapsed is 4 s.
            var elapsed = _loggingTimeout + (DateTime.UtcNow - _loggingTimestamp);
            _loggingTimestamp = DateTime.UtcNow.Add(_loggingTimeout);
            Logger.Instance.Trace($"InputThrottle FrameCount:{_processedFrames}({_processedFrames / elapsed.TotalSeconds:#.0}fps), DiscardedFrames:{_discardedFrames} over {elapsed.TotalSeconds:#.0}s", _eyeGazeTraceLoggingFeatureKey);
            _processedFrames = _discardedFrames = 0;
        }

        /// <summary>
        /// These mark normal shutdown, not errors.
        /// </summary>
        private static bool IgnoreException(Exception ex)
        {
            return ex is OperationCanceledException || ex is ObjectDisposedException;
        }
    }
}
