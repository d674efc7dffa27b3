/*
 * Finds the log file of the default log4net repository by returning the File of the first
 * FileAppender among its appenders.
 */
using System;
using log4net;
using log4net.Repository;
using ValteMex.Logging;

namespace ValteMex.Licensing.Framework.Diagnostic
{
    internal static class LogConfiguration
    {
        public static string RetrieveLogFilePath()
        {
            ILoggerRepository loggerRepository = LogManager.GetRepository();
            String filePath = String.Empty;
            log4net.Appender.IAppender[] appenders = loggerRepository.GetAppenders();
            // Returns String.Empty when no FileAppender is configured; later file appenders are
            // ignored because of the break.
            foreach (log4net.Appender.IAppender appender in appenders)
            {
                if (appender is log4net.Appender.FileAppender)
                {
                    filePath = ((log4net.Appender.FileAppender)appender).File;
                    break;
                }
            }
            return filePath;
        }

        private static readonly Log log = new Log();
    }
}
