/*
 * Writes SQL to the log: each command's text with its parameters at debug level before it runs,
 * and a warning for any query slower than SqlHelper.LongRunningQueryTime. GetQueryLogString builds
 * the text both use.
 */
using System;
using System.Data.Common;
using System.Text;
using ValteMex.Logging;

namespace ValteMex.Data.SQL
{
    public static class SqlLogging
    {
        #region Fields
        private static readonly Log log = new Log();
        #endregion Fields

        public static void LogSql(DbCommand command)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("SQL: {0}", GetQueryLogString(command));
            }
        }

        /// <summary>
        /// Measured with DateTime.Now from startTime; seconds are truncated, so 45.8 s logs as 45.
        /// </summary>
        public static void LogLongRunningQuery(DateTime startTime, string textToLog)
        {
            if (log.IsWarnEnabled)
            {
                TimeSpan queryDuration = DateTime.Now - startTime;
                if (queryDuration > SqlHelper.LongRunningQueryTime)
                {
                    log.WarnFormat("Long Running Query took {1} seconds: {0}", textToLog, (int)queryDuration.TotalSeconds);
                }
            }
        }

        public static string GetQueryLogString(DbCommand command)
        {
            string sqlCommandText = command.CommandText;
            string parmString = "";
            if ((command.Parameters != null) && (command.Parameters.Count > 0))
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(" (");
                foreach (DbParameter parm in command.Parameters)
                {
                    if (builder.Length > 2) builder.Append(", ");
                    builder.AppendFormat("{0}={1}", parm.ParameterName, parm.Value);
                }
                builder.Append(")");
                parmString = builder.ToString();
            }

            return string.Format("{0}{1}", sqlCommandText, parmString);
        }
    }
}
