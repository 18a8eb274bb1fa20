/*
 * Keeps every message given to any ILogger method in Lines, in call order, with no filtering by
 * level. The format methods apply string.Format first, and the exception overload stores the
 * exception's ToString, so tests can search one flat list of text.
 */
using System;
using System.Collections.Generic;
using SyreVan.Logging;

namespace SyreVan.Grids.Storage.Tests
{
    /// <summary>A logger that keeps what it is given, so a test can read what the program logged.</summary>
    internal sealed class RecordingLogger : ILogger
    {
        public List<string> Lines { get; } = new List<string>();

        public void Trace(string message, string feature = null) => Lines.Add(message);
        public void Info(string message) => Lines.Add(message);
        public void Warn(string message) => Lines.Add(message);
        public void Error(string message) => Lines.Add(message);
        /// <summary>
        /// The exception's ToString gives its type, message and stack trace in one string.
        /// </summary>
        public void Error(Exception exception) => Lines.Add(exception.ToString());
        public void DebugFormat(string format, params object[] args) => Lines.Add(string.Format(format, args));
        public void InfoFormat(string format, params object[] args) => Lines.Add(string.Format(format, args));
        public void WarnFormat(string format, params object[] args) => Lines.Add(string.Format(format, args));
        public void ErrorFormat(string format, params object[] args) => Lines.Add(string.Format(format, args));
    }
}
