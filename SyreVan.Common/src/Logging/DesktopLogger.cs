/*
 * Writes each log call as one timestamped line to a text writer, standard error by default. The
 * format methods expand their arguments with string.Format first, and every line passes through
 * one private Write under a lock.
 */
using System;
using System.IO;

namespace SyreVan.Logging
{
    /// <summary>
    /// Writes log lines, with time, level and thread, to a text writer (standard error unless given).
    /// </summary>
    public class DesktopLogger : ILogger
    {
        private readonly object _lock = new object();
        private readonly TextWriter _writer;

        public DesktopLogger() : this(Console.Error)
        {
        }

        public DesktopLogger(TextWriter writer)
        {
            _writer = writer;
        }

        /// <summary>
        /// A feature, when given, goes in brackets before the message, e.g. "[Sync] done".
        /// </summary>
        public void Trace(string message, string feature = null) => Write("TRACE", feature == null ? message : $"[{feature}] {message}");
        public void Info(string message) => Write("INFO", message);
        public void Warn(string message) => Write("WARN", message);
        public void Error(string message) => Write("ERROR", message);
        /// <summary>
        /// A null exception writes a line with an empty message.
        /// </summary>
        public void Error(Exception exception) => Write("ERROR", exception?.ToString());
        public void DebugFormat(string format, params object[] args) => Write("DEBUG", string.Format(format, args));
        public void InfoFormat(string format, params object[] args) => Write("INFO", string.Format(format, args));
        public void WarnFormat(string format, params object[] args) => Write("WARN", string.Format(format, args));
        public void ErrorFormat(string format, params object[] args) => Write("ERROR", string.Format(format, args));

        private void Write(string level, string message)
        {
            lock (_lock)
            {
                // The lock keeps lines from concurrent threads from interleaving, and flushing
                // each line shows it at once instead of leaving it in a buffer. A line reads e.g.
                // "14:03:07.125 WARN [5] text", the number being the managed thread id.
                _writer.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {level} [{Environment.CurrentManagedThreadId}] {message}");
                _writer.Flush();
            }
        }
    }
}
