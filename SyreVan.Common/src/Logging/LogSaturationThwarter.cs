using System;

namespace SyreVan.Logging
{
    /// <summary>
    /// Keeps a busy loop from flooding the log: it passes on at most a few messages a minute to
    /// <see cref="Logger.Instance"/>, counts the ones it holds back and says how many were held back
    /// with the next message it passes on, or when it is disposed.
    /// </summary>
    public sealed class LogSaturationThwarter : IDisposable
    {
        private const int MessagesPerPeriod = 10;
        private static readonly TimeSpan Period = TimeSpan.FromMinutes(1);

        private readonly object _lock = new object();
        private DateTime _periodStart = DateTime.MinValue;
        private int _messagesInPeriod;
        private int _suppressed;

        public void Trace(string message) => Log(message, (logger, text) => logger.Trace(text));

        public void Info(string message) => Log(message, (logger, text) => logger.Info(text));

        public void Warn(string message) => Log(message, (logger, text) => logger.Warn(text));

        public void Error(string message) => Log(message, (logger, text) => logger.Error(text));

        private void Log(string message, Action<ILogger, string> write)
        {
            lock (_lock)
            {
                var now = DateTime.UtcNow;
                if (now - _periodStart >= Period)
                {
                    _periodStart = now;
                    _messagesInPeriod = 0;
                }

                if (++_messagesInPeriod > MessagesPerPeriod)
                {
                    _suppressed++;
                    return;
                }

                if (_suppressed > 0)
                {
                    message = $"{message} ({_suppressed} earlier messages not logged)";
                    _suppressed = 0;
                }
            }

            write(Logger.Instance, message);
        }

        public void Dispose()
        {
            int suppressed;
            lock (_lock)
            {
                suppressed = _suppressed;
                _suppressed = 0;
            }

            if (suppressed > 0)
                Logger.Instance.Warn($"{suppressed} messages not logged");
        }
    }
}
