/*
 * Runs a callback on a timer, first after one interval and then each interval, until disposed.
 */
using System.Threading;
using SyreVan.ComponentModel;

namespace SyreVan.Threading
{
    /// <summary>Calls an action at a fixed interval until disposed.</summary>
    public sealed class DisposableTimer : DisposableBase
    {
        private readonly Timer _timer;

        public DisposableTimer(Action callback, TimeSpan interval)
        {
            _timer = AddDisposable(new Timer(_ =>
            {
                // Exceptions are logged, because one left unhandled on a timer thread would end
                // the process.
                try
                {
                    callback();
                }
                catch (Exception e)
                {
                    Logger.Instance.Error(e);
                }
            }, null, interval, interval));
        }
    }
}
