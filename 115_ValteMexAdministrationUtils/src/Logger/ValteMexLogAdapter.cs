/*
 * Each logging call and both enabled flags are passed unchanged to the single Log built in the
 * constructor. GetLogFileLocation also searches log4net's default repository for the first
 * FileAppender with the given name and returns the folder of its file. A missing appender or a
 * failed lookup yields an empty string.
 */
using System;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Logging;

namespace ValteMex.Administration.Utils.Logger
{
    /// <summary>
    /// ILogger over ValteMex.Logging.Log, named after the caller type.
    /// </summary>
    public class ValteMexLogAdapter : ILogger
    {
        private readonly Log logger;

        /// <summary>
        /// Both flags are read from the Log on each access rather than stored when the adapter is
        /// built.
        /// </summary>
        public bool IsDebugEnabled => logger.IsDebugEnabled;
        public bool IsTraceEnabled => logger.IsTraceEnabled;

        public ValteMexLogAdapter(Type callerType)
        {
            this.logger = new Log(callerType);
        }

        public void Debug(string message)
        {
            this.logger.Debug(message);
        }

        public void Debug(string message, Exception exception)
        {
            this.logger.Debug(message, exception);
        }

        public void DebugFormat(string message, params object[] args)
        {
            this.logger.DebugFormat(message, args);
        }

        public void Info(string message)
        {
            this.logger.Info(message);
        }

        public void InfoFormat(string message, params object[] args)
        {
            this.logger.InfoFormat(message, args);
        }

        public void Warn(string message)
        {
            this.logger.Warn(message);
        }

        public void Warn(string message, Exception exception)
        {
            this.logger.Warn(message, exception);
        }

        public void WarnFormat(string message, params object[] args)
        {
            this.logger.WarnFormat(message, args);
        }

        public void Error(string message)
        {
            this.logger.Error(message);
        }

        public void Error(string message, Exception exception)
        {
            this.logger.Error(message, exception);
        }

        public void ErrorFormat(string message, params object[] args)
        {
            this.logger.ErrorFormat(message, args);
        }

        public void Trace(string message)
        {
            this.logger.Trace(message);
        }

        public void Trace(string message, Exception exception)
        {
            this.logger.Trace(message, exception);
        }

        public void TraceFormat(string message, params object[] args)
        {
            this.logger.TraceFormat(message, args);
        }

        public void Fatal(string message)
        {
            this.logger.Fatal(message);
        }
       
        public void Fatal(string message, Exception exception)
        {
            this.logger.Fatal(message, exception);
        }

        public string GetLogFileLocation(string appenderName)
        {
            var appender = GetLogAppender(appenderName);
            if (appender != null)
            {
                // GetDirectoryName strips the file name, e.g. C:\Logs\client.log gives C:\Logs.
                return Path.GetDirectoryName(appender.File);
            }

            // An empty string, not null, is returned when no file appender has that name or the
            // lookup threw.
            return string.Empty;
        }

        private FileAppender GetLogAppender(string appenderName)
        {
            try
            {
                // Names are matched with case-sensitive Equals, and if several file appenders
                // share a name the first one is used.
                return LogManager.GetRepository().GetAppenders().OfType<FileAppender>()
                    .FirstOrDefault(appender => appender.Name.Equals(appenderName));
            }
            catch (Exception e)
            {
                // The error is written through the same Log and swallowed, so the caller sees the
                // same result as when no appender matches.
                logger.ErrorFormat("Error while retrieving location of log appender: {0}. Ex={1}", appenderName, e);
            }

            return null;
        }
    }
}
