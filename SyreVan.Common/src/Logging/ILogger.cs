/*
 * Declares the logging calls at trace, debug, info, warning and error level that the program's
 * loggers implement.
 */
using System;

namespace SyreVan.Logging
{
    public interface ILogger
    {
        void Trace(string message, string feature = null);
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(Exception exception);
        /// <summary>
        /// Default body for loggers that don't supply their own: the message, then the exception's
        /// text, e.g. "Save failed: System.IO.IOException: ...".
        /// </summary>
        void Error(Exception exception, string message) => ErrorFormat("{0}: {1}", message, exception);
        void DebugFormat(string format, params object[] args);
        void InfoFormat(string format, params object[] args);
        void WarnFormat(string format, params object[] args);
        void ErrorFormat(string format, params object[] args);
    }
}
