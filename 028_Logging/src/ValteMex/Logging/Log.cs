using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using log4net;
using log4net.Config;
using log4net.Core;
using ValteMex.Logging.Ext.EventID;

namespace ValteMex.Logging
{
    /// <summary>
    /// The logger that every part creates: a named log4net logger with the Verbose and Trace
    /// levels, event-id overloads and timed blocks. Where the output goes is decided by the
    /// program's log4net configuration (see <see cref="Configure()"/>).
    /// </summary>
    public class Log : IEventIDLog
    {
        /// <summary>Key under which event ids are placed on the logging event.</summary>
        private const string EventIdPropertyName = "EventID";

        private static readonly Type DeclaringType = typeof(Log);

        private readonly ILog _log;

        /// <summary>A logger named after the class that creates it.</summary>
        public Log()
            : this(new StackFrame(1, false).GetMethod()?.DeclaringType ?? DeclaringType)
        {
        }

        public Log(Type type)
        {
            _log = LogManager.GetLogger(type ?? DeclaringType);
        }

        public Log(string name)
        {
            _log = LogManager.GetLogger(Assembly(), name ?? string.Empty);
        }

        private static System.Reflection.Assembly Assembly() =>
            System.Reflection.Assembly.GetEntryAssembly() ?? DeclaringType.Assembly;

        /// <summary>Configures log4net from the program's own configuration file.</summary>
        public static void Configure()
        {
            Configure(null);
        }

        /// <summary>
        /// Configures log4net from the given file, watched for changes; an empty name or a file
        /// that does not exist falls back to the program's configuration file.
        /// </summary>
        public static void Configure(string configFileName)
        {
            var repository = LogManager.GetRepository(Assembly());
            if (!string.IsNullOrEmpty(configFileName) && File.Exists(configFileName))
                XmlConfigurator.ConfigureAndWatch(repository, new FileInfo(configFileName));
            else
                XmlConfigurator.Configure(repository);
        }

        public ILogger Logger => _log.Logger;

        public bool IsVerboseEnabled => IsEnabled(Level.Verbose);
        public bool IsTraceEnabled => IsEnabled(Level.Trace);
        public bool IsDebugEnabled => _log.IsDebugEnabled;
        public bool IsInfoEnabled => _log.IsInfoEnabled;
        public bool IsWarnEnabled => _log.IsWarnEnabled;
        public bool IsErrorEnabled => _log.IsErrorEnabled;
        public bool IsFatalEnabled => _log.IsFatalEnabled;

        private bool IsEnabled(Level level) => _log.Logger.IsEnabledFor(level);

        /// <summary>
        /// Writes "Entering" now and "Leaving" with the elapsed time when the result is disposed.
        /// The name defaults to the calling method.
        /// </summary>
        public IDisposable Block(string name = null)
        {
            name = name ?? new StackFrame(1, false).GetMethod()?.Name;
            return new LogBlock(this, name);
        }

        #region Levels

        public void Verbose(object message) => Write(Level.Verbose, message, null);
        public void Verbose(object message, Exception exception) => Write(Level.Verbose, message, exception);
        public void VerboseFormat(string format, params object[] args) => WriteFormat(Level.Verbose, CultureInfo.InvariantCulture, format, args);
        public void VerboseFormat(IFormatProvider provider, string format, params object[] args) => WriteFormat(Level.Verbose, provider, format, args);

        public void Trace(object message) => Write(Level.Trace, message, null);
        public void Trace(object message, Exception exception) => Write(Level.Trace, message, exception);
        public void TraceFormat(string format, params object[] args) => WriteFormat(Level.Trace, CultureInfo.InvariantCulture, format, args);
        public void TraceFormat(IFormatProvider provider, string format, params object[] args) => WriteFormat(Level.Trace, provider, format, args);

        public void Debug(object message) => Write(Level.Debug, message, null);
        public void Debug(object message, Exception exception) => Write(Level.Debug, message, exception);
        public void DebugFormat(string format, params object[] args) => WriteFormat(Level.Debug, CultureInfo.InvariantCulture, format, args);
        public void DebugFormat(string format, object arg0) => DebugFormat(format, new[] { arg0 });
        public void DebugFormat(string format, object arg0, object arg1) => DebugFormat(format, new[] { arg0, arg1 });
        public void DebugFormat(string format, object arg0, object arg1, object arg2) => DebugFormat(format, new[] { arg0, arg1, arg2 });
        public void DebugFormat(IFormatProvider provider, string format, params object[] args) => WriteFormat(Level.Debug, provider, format, args);

        public void Info(object message) => Write(Level.Info, message, null);
        public void Info(object message, Exception exception) => Write(Level.Info, message, exception);
        public void InfoFormat(string format, params object[] args) => WriteFormat(Level.Info, CultureInfo.InvariantCulture, format, args);
        public void InfoFormat(string format, object arg0) => InfoFormat(format, new[] { arg0 });
        public void InfoFormat(string format, object arg0, object arg1) => InfoFormat(format, new[] { arg0, arg1 });
        public void InfoFormat(string format, object arg0, object arg1, object arg2) => InfoFormat(format, new[] { arg0, arg1, arg2 });
        public void InfoFormat(IFormatProvider provider, string format, params object[] args) => WriteFormat(Level.Info, provider, format, args);

        public void Warn(object message) => Write(Level.Warn, message, null);
        public void Warn(object message, Exception exception) => Write(Level.Warn, message, exception);
        public void WarnFormat(string format, params object[] args) => WriteFormat(Level.Warn, CultureInfo.InvariantCulture, format, args);
        public void WarnFormat(string format, object arg0) => WarnFormat(format, new[] { arg0 });
        public void WarnFormat(string format, object arg0, object arg1) => WarnFormat(format, new[] { arg0, arg1 });
        public void WarnFormat(string format, object arg0, object arg1, object arg2) => WarnFormat(format, new[] { arg0, arg1, arg2 });
        public void WarnFormat(IFormatProvider provider, string format, params object[] args) => WriteFormat(Level.Warn, provider, format, args);

        public void Error(object message) => Write(Level.Error, message, null);
        public void Error(object message, Exception exception) => Write(Level.Error, message, exception);
        public void ErrorFormat(string format, params object[] args) => WriteFormat(Level.Error, CultureInfo.InvariantCulture, format, args);
        public void ErrorFormat(string format, object arg0) => ErrorFormat(format, new[] { arg0 });
        public void ErrorFormat(string format, object arg0, object arg1) => ErrorFormat(format, new[] { arg0, arg1 });
        public void ErrorFormat(string format, object arg0, object arg1, object arg2) => ErrorFormat(format, new[] { arg0, arg1, arg2 });
        public void ErrorFormat(IFormatProvider provider, string format, params object[] args) => WriteFormat(Level.Error, provider, format, args);

        public void Fatal(object message) => Write(Level.Fatal, message, null);
        public void Fatal(object message, Exception exception) => Write(Level.Fatal, message, exception);
        public void FatalFormat(string format, params object[] args) => WriteFormat(Level.Fatal, CultureInfo.InvariantCulture, format, args);
        public void FatalFormat(string format, object arg0) => FatalFormat(format, new[] { arg0 });
        public void FatalFormat(string format, object arg0, object arg1) => FatalFormat(format, new[] { arg0, arg1 });
        public void FatalFormat(string format, object arg0, object arg1, object arg2) => FatalFormat(format, new[] { arg0, arg1, arg2 });
        public void FatalFormat(IFormatProvider provider, string format, params object[] args) => WriteFormat(Level.Fatal, provider, format, args);

        #endregion

        #region IEventIDLog

        public void Verbose(int eventId, object message) => Write(Level.Verbose, message, null, eventId);
        public void Verbose(int eventId, object message, Exception exception) => Write(Level.Verbose, message, exception, eventId);
        public void Trace(int eventId, object message) => Write(Level.Trace, message, null, eventId);
        public void Trace(int eventId, object message, Exception exception) => Write(Level.Trace, message, exception, eventId);
        public void Debug(int eventId, object message) => Write(Level.Debug, message, null, eventId);
        public void Debug(int eventId, object message, Exception exception) => Write(Level.Debug, message, exception, eventId);
        public void Info(int eventId, object message) => Write(Level.Info, message, null, eventId);
        public void Info(int eventId, object message, Exception exception) => Write(Level.Info, message, exception, eventId);
        public void Warn(int eventId, object message) => Write(Level.Warn, message, null, eventId);
        public void Warn(int eventId, object message, Exception exception) => Write(Level.Warn, message, exception, eventId);
        public void Error(int eventId, object message) => Write(Level.Error, message, null, eventId);
        public void Error(int eventId, object message, Exception exception) => Write(Level.Error, message, exception, eventId);
        public void Fatal(int eventId, object message) => Write(Level.Fatal, message, null, eventId);
        public void Fatal(int eventId, object message, Exception exception) => Write(Level.Fatal, message, exception, eventId);

        #endregion

        private void WriteFormat(Level level, IFormatProvider provider, string format, object[] args)
        {
            if (IsEnabled(level))
                _log.Logger.Log(DeclaringType, level, string.Format(provider, format, args ?? new object[0]), null);
        }

        private void Write(Level level, object message, Exception exception, int? eventId = null)
        {
            if (!IsEnabled(level))
                return;
            if (eventId == null)
            {
                _log.Logger.Log(DeclaringType, level, message, exception);
                return;
            }
            var loggingEvent = new LoggingEvent(DeclaringType, _log.Logger.Repository, _log.Logger.Name, level, message, exception);
            loggingEvent.Properties[EventIdPropertyName] = eventId.Value;
            _log.Logger.Log(loggingEvent);
        }

        private sealed class LogBlock : IDisposable
        {
            private readonly Log _owner;
            private readonly string _name;
            private readonly Stopwatch _watch = Stopwatch.StartNew();

            public LogBlock(Log owner, string name)
            {
                _owner = owner;
                _name = name;
                _owner.Trace($"Entering {_name}");
            }

            public void Dispose()
            {
                _owner.Trace($"Leaving {_name} ({_watch.ElapsedMilliseconds} ms)");
            }
        }
    }
}
