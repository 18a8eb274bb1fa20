using System;
using System.Threading;

namespace SyreVan.Grids.Input.Timers
{
    /// <summary>
    /// The program's frame tick: one background thread raises <see cref="Tick"/> once a frame, so all input
    /// timers advance on the same clock and the handlers of one tick never overlap those of the next.
    /// </summary>
    public sealed class FrameTickService : ITimerTickService
    {
        public static readonly TimeSpan DefaultFrameInterval = TimeSpan.FromMilliseconds(1000.0 / 60);

        private readonly TimeSpan _frameInterval;
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();
        private readonly Thread _thread;

        public event EventHandler Tick;

        public DateTime Now => DateTime.Now;

        public FrameTickService()
            : this(DefaultFrameInterval)
        {
        }

        public FrameTickService(TimeSpan frameInterval)
        {
            _frameInterval = frameInterval;
            _thread = new Thread(Run) { IsBackground = true, Name = "FrameTick" };
            _thread.Start();
        }

        private void Run()
        {
            var stopped = _stop.Token.WaitHandle;
            while (!stopped.WaitOne(_frameInterval))
            {
                try
                {
                    Tick?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception e)
                {
                    Logger.Instance.Error(e);
                }
            }
        }

        public void Dispose()
        {
            _stop.Cancel();
            if (Thread.CurrentThread != _thread)
            {
                _thread.Join();
            }
        }
    }
}
