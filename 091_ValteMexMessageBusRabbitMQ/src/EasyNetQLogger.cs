using System;
using EasyNetQ.Logging;
using ValteMex.Logging;

namespace ValteMex.MessageBus.RabbitMQ
{
    /// <summary>
    /// Writes EasyNetQ's messages to the product log, each under its EasyNetQ logger name.
    /// </summary>
    internal static class EasyNetQLogger
    {
        private static readonly Log Log = new Log("EasyNetQ");

        public static bool LogLevelEnabled(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Trace: return Log.IsTraceEnabled;
                case LogLevel.Debug: return Log.IsDebugEnabled;
                case LogLevel.Info: return Log.IsInfoEnabled;
                case LogLevel.Warn: return Log.IsWarnEnabled;
                case LogLevel.Error: return Log.IsErrorEnabled;
                default: return Log.IsFatalEnabled;
            }
        }

        public static void WriteMessage(string name, LogLevel logLevel, Func<string> messageFunc, Exception exception, object[] formatParameters)
        {
            if (!LogLevelEnabled(logLevel))
                return;

            string message = messageFunc();
            if (formatParameters != null && formatParameters.Length > 0)
                message = string.Format(message, formatParameters);
            message = name + ": " + message;

            switch (logLevel)
            {
                case LogLevel.Trace: Log.Trace(message, exception); break;
                case LogLevel.Debug: Log.Debug(message, exception); break;
                case LogLevel.Info: Log.Info(message, exception); break;
                case LogLevel.Warn: Log.Warn(message, exception); break;
                default: Log.Error(message, exception); break;
            }
        }
    }
}
