/*
 * Logging contract with Debug, Info, Warn, Error, Trace and Fatal levels, each with a plain
 * message form. Info has no exception overload, Fatal takes only a message, and the Format
 * variants take string.Format-style args.
 */
using System;

namespace ValteMex.Administration.Contract.Logger
{
    public interface ILogger
    {
        /// <summary>
        /// Check this before building costly debug or trace text, because arguments are evaluated
        /// before the call even when the level is off.
        /// </summary>
        bool IsDebugEnabled { get; }

        bool IsTraceEnabled { get; }

        void Debug(string message);

        void Debug(string message, Exception exception);

        void DebugFormat(string message, params object[] args);

        void Info(string message);

        void InfoFormat(string message, params object[] args);

        void Warn(string message);

        void Warn(string message, Exception exception);

        void WarnFormat(string message, params object[] args);

        void Error(string message);

        void Error(string message, Exception exception);

        void ErrorFormat(string message, params object[] args);

        void Trace(string message);

        void Trace(string message, Exception exception);

        void TraceFormat(string message, params object[] args);

        void Fatal(string message);

        /// <summary>
        /// Returns where the named appender writes its log file.
        /// </summary>
        string GetLogFileLocation(string appenderName);
    }
}
