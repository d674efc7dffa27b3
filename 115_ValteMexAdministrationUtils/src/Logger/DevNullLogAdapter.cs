/*
 * An ILogger that discards everything. Every logging method has an empty body, both enabled flags
 * return false, and GetLogFileLocation answers with an empty string.
 */
using System;
using ValteMex.Administration.Contract.Logger;

namespace ValteMex.Administration.Utils.Logger
{
    public class DevNullLogAdapter : ILogger
    {
        public bool IsDebugEnabled => false;
        public bool IsTraceEnabled => false;

        public void Debug(string message)
        {
        }

        public void Debug(string message, Exception exception)
        {
        }

        public void DebugFormat(string message, params object[] args)
        {
        }

        public void Info(string message)
        {
        }

        public void InfoFormat(string message, params object[] args)
        {
        }

        public void Warn(string message)
        {
        }

        public void Warn(string message, Exception exception)
        {
        }

        public void WarnFormat(string message, params object[] args)
        {
        }

        public void Error(string message)
        {
        }

        public void Error(string message, Exception exception)
        {
        }

        public void ErrorFormat(string message, params object[] args)
        {
        }

        public void Trace(string message)
        {
        }

        public void Trace(string message, Exception exception)
        {
        }

        public void TraceFormat(string message, params object[] args)
        {
        }

        public void Fatal(string message)
        {
        }

        /// <summary>
        /// Returns an empty string, not null, for any appender name. This matches what
        /// ValteMexLogAdapter returns when it finds no matching file appender.
        /// </summary>
        public string GetLogFileLocation(string appenderName)
        {
            return string.Empty;
        }
    }
}
