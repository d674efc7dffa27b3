using System;
using Microsoft.Extensions.Logging;

namespace ValteMex.Logging
{
    /// <summary>
    /// A Microsoft ILogger that writes through <see cref="Log"/>, so that components asking for an
    /// ILogger log where the rest of the part does.
    /// </summary>
    public class ValteMexLogAdapter : ILogger
    {
        private readonly Log log;

        public ValteMexLogAdapter(Log log)
        {
            this.log = log ?? throw new ArgumentNullException(nameof(log));
        }

        /// <summary>A logger named after the class that calls it.</summary>
        public static ILogger CreateLogger()
        {
            return new ValteMexLogAdapter(new Log(new System.Diagnostics.StackFrame(1, false).GetMethod()?.DeclaringType ?? typeof(ValteMexLogAdapter)));
        }

        public IDisposable BeginScope<TState>(TState state) => log.Block(state?.ToString());

        public bool IsEnabled(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Trace: return log.IsTraceEnabled;
                case LogLevel.Debug: return log.IsDebugEnabled;
                case LogLevel.Information: return log.IsInfoEnabled;
                case LogLevel.Warning: return log.IsWarnEnabled;
                case LogLevel.Error: return log.IsErrorEnabled;
                case LogLevel.Critical: return log.IsFatalEnabled;
                default: return false;
            }
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }

            var message = formatter != null ? formatter(state, exception) : state?.ToString();
            switch (logLevel)
            {
                case LogLevel.Trace: log.Trace(message, exception); break;
                case LogLevel.Debug: log.Debug(message, exception); break;
                case LogLevel.Information: log.Info(message, exception); break;
                case LogLevel.Warning: log.Warn(message, exception); break;
                case LogLevel.Error: log.Error(message, exception); break;
                case LogLevel.Critical: log.Fatal(message, exception); break;
            }
        }
    }
}
