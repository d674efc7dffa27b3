/*
 * Adapts a Microsoft.Extensions.Logging ILogger so that callers written against log4net's ILog,
 * the event-ID log interface and the wrapper interface can write to it. Each call maps its level
 * name to a LogLevel: Verbose and Trace map to Trace, Fatal to Critical, and log4net Level values
 * go through TranslateLevel. Most plain and event-ID methods ask IsEnabled first and turn the
 * message into text only when the level is on. The event-ID variants open a logging scope that
 * carries the ID, log inside it and close the scope on exit. The Format overloads either pass the
 * template and arguments straight through or, when given an IFormatProvider, build the final
 * string themselves with string.Format.
 */
using log4net.Core;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using ValteMex.Logging.Ext.EventID;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace ValteMex.Logging
{
    /// <summary>
    /// Holds a single wrapped logger for its lifetime and keeps no other state, so each call is
    /// forwarded as it is made, with no buffering.
    /// </summary>
    internal class MicrosoftAbstractionLogger :
        IEventIDLog,
        log4net.ILog,
        ILoggerWrapper
    {
        /// <summary>
        /// Key of the one-entry dictionary passed to BeginScope. Providers that record scopes see
        /// the event ID as a property under this name, not as the EventId argument of the log call.
        /// </summary>
        private const string EventIdScopeName = "EventID";

        /// <summary>
        /// Verbose has no level of its own in LogLevel, so it shares Trace with IsTraceEnabled, and
        /// the Verbose methods below also write at Trace.
        /// </summary>
        public bool IsVerboseEnabled => _logger.IsEnabled(LogLevel.Trace);
        public bool IsTraceEnabled => _logger.IsEnabled(LogLevel.Trace);
        public bool IsDebugEnabled => _logger.IsEnabled(LogLevel.Debug);
        public bool IsInfoEnabled => _logger.IsEnabled(LogLevel.Information);
        public bool IsWarnEnabled => _logger.IsEnabled(LogLevel.Warning);
        public bool IsErrorEnabled => _logger.IsEnabled(LogLevel.Error);
        public bool IsFatalEnabled => _logger.IsEnabled(LogLevel.Critical);

        /// <summary>
        /// Set once in the constructor and never null after it, which is why no method checks it
        /// again.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// The guard runs before the field is assigned, so a null logger throws
        /// ArgumentNullException and no instance is created.
        /// </summary>
        public MicrosoftAbstractionLogger(ILogger logger)
        {
            GuardAgainstImproperInitialization(logger);
            _logger = logger;
        }

        /// <summary>
        /// Any read throws NotSupportedException, and the Obsolete attribute turns that read into a
        /// compiler warning at the call site.
        /// </summary>
        [Obsolete("MicrosoftAbstractionLogger does not support retrieving a log4net ILogger from the Logger property.")]
        public log4net.Core.ILogger Logger =>
            throw new NotSupportedException(
                $"MicrosoftAbstractionLogger does not support retrieving a log4net ILogger from the Logger property.");

        #region IEventIDLog

        /// <summary>
        /// Pattern shared by every event-ID method: check the level, open the scope, log, then
        /// leave the using block so the scope is disposed even if the log call throws.
        /// </summary>
        public void Debug(int eventId, object message)
        {
            if (_logger.IsEnabled(LogLevel.Debug))
            {
                // A new dictionary is built on each call, so separate calls never share or change
                // one scope's contents.
                using (_logger.BeginScope(new Dictionary<string, object> { [EventIdScopeName] = eventId }))
                {
                    // A null message becomes an empty string, so the call always passes a non-null
                    // string and no arguments. For message 42 the logged text is "42".
                    _logger.LogDebug(Convert.ToString(message?.ToString() ?? string.Empty));
                }
            }
        }

        /// <summary>
        /// Same as the overload above, but the exception goes to LogDebug as its own argument
        /// rather than into the message text.
        /// </summary>
        public void Debug(int eventId, object message, Exception exception)
        {
            if (_logger.IsEnabled(LogLevel.Debug))
            {
                using (_logger.BeginScope(new Dictionary<string, object> { [EventIdScopeName] = eventId }))
                {
                    _logger.LogDebug(exception, Convert.ToString(message?.ToString() ?? string.Empty));
                }
            }
        }

        #endregion


        #region ILog

        /// <summary>
        /// No scope is opened here, so entries from the plain overloads carry no EventID property
        /// unless an outer scope supplies one.
        /// </summary>
        public void Debug(object message)
        {
            if (_logger.IsEnabled(LogLevel.Debug))
            {
                _logger.LogDebug(Convert.ToString(message?.ToString() ?? string.Empty));
            }
        }


        public void Debug(object message, Exception exception)
        {
            if (_logger.IsEnabled(LogLevel.Debug))
            {
                _logger.LogDebug(exception, Convert.ToString(message?.ToString() ?? string.Empty));
            }
        }


        /// <summary>
        /// No IsEnabled check is made here. The format string goes in as the message template and
        /// args as its values, so a placeholder such as {0} is filled by position from args.
        /// </summary>
        public void DebugFormat(string format, params object[] args)
        {
            _logger.LogDebug(format, args);
        }

        /// <summary>
        /// Wrapping arg0 in a fresh array keeps it as a single value. If arg0 were itself an
        /// object[], passing it straight to the params parameter would spread it out as the whole
        /// argument list.
        /// </summary>
        public void DebugFormat(string format, object arg0)
        {
            _logger.LogDebug(format, new object[] { arg0 });
        }

        public void DebugFormat(string format, object arg0, object arg1)
        {
            _logger.LogDebug(format, new object[] { arg0, arg1 });
        }

        public void DebugFormat(string format, object arg0, object arg1, object arg2)
        {
            _logger.LogDebug(format, new object[] { arg0, arg1, arg2 });
        }

        /// <summary>
        /// The enabled check comes first so string.Format, and any FormatException from a bad
        /// format, only happen when Debug is on.
        /// </summary>
        public void DebugFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (_logger.IsEnabled(LogLevel.Debug))
            {
                // Formatting with the given provider applies its culture rules, so with a German
                // culture, format "{0}" and args 1.5 the text is "1,5". The finished string is
                // then logged with no further arguments.
                var message = string.Format(provider, format, args);
                _logger.LogDebug(message);
            }
        }

        /// <summary>
        /// Same scope-and-log pattern as the Debug event-ID methods, written at LogLevel.Error.
        /// </summary>
        public void Error(int eventId, object message)
        {
            if (_logger.IsEnabled(LogLevel.Error))
            {
                using (_logger.BeginScope(new Dictionary<string, object> { [EventIdScopeName] = eventId }))
                {
                    _logger.LogError(Convert.ToString(message?.ToString() ?? string.Empty));
                }
            }
        }

        public void Error(int eventId, object message, Exception exception)
        {
            if (_logger.IsEnabled(LogLevel.Error))
            {
                using (_logger.BeginScope(new Dictionary<string, object> { [EventIdScopeName] = eventId }))
                {
                    _logger.LogError(exception, Convert.ToString(message?.ToString() ?? string.Empty));
                }
            }
        }

        public void Error(object message)
        {
            if (_logger.IsEnabled(LogLevel.Error))
            {
                _logger.LogError(Convert.ToString(message?.ToString() ?? string.Empty));
            }
        }

        public void Error(object message, Exception exception)
        {
            if (_logger.IsEnabled(LogLevel.Error))
            {
                _logger.LogError(exception, Convert.ToString(message?.ToString() ?? string.Empty));
            }
        }

        /// <summary>
        /// Like DebugFormat, the template and arguments are passed on without a local IsEnabled
        /// check.
        /// </summary>
        public void ErrorFormat(string format, params object[] args)
        {
            _logger.LogError(format, args);
        }

        public void ErrorFormat(string format, object arg0)
        {
            _logger.LogError(format, new object[] { arg0 });
        }

        public void ErrorFormat(string format, object arg0, object arg1)
        {
            _logger.LogError(format, new object[] { arg0, arg1 });
        }

        public void ErrorFormat(string format, object arg0, object arg1, object arg2)
        {
            _logger.LogError(format, new object[] { arg0, arg1, arg2 });
        }

        /// <summary>
        /// Builds the text eagerly with the provider, but only after IsEnabled(Error) returns true.
        /// </summary>
        public void ErrorFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (_logger.IsEnabled(LogLevel.Error))
            {
                var message = string.Format(provider, format, args);
                _logger.LogError(message);
            }
        }

        /// <summary>
        /// log4net's Fatal has no LogLevel of the same name, so it is written at Critical, which
        /// matches IsFatalEnabled.
        /// </summary>
        public void Fatal(int eventId, object message)
        {
            if (_logger.IsEnabled(LogLevel.Critical))
            {
                using (_logger.BeginScope(new Dictionary<string, object> { [EventIdScopeName] = eventId }))
                {
                    _logger.LogCritical(Convert.ToString(message?.ToString() ?? string.Empty));
                }
            }
        }

        public void Fatal(int eventId, object message, Exception exception)
        {
            if (_logger.IsEnabled(LogLevel.Critical))
            {
                using (_logger.BeginScope(new Dictionary<string, object> { [EventIdScopeName] = eventId }))
                {
                    _logger.LogCritical(exception, Convert.ToString(message?.ToString() ?? string.Empty));
                }
            }
        }

        public void Fatal(object message)
        {
            if (_logger.IsEnabled(LogLevel.Critical))
            {
                _logger.LogCritical(Convert.ToString(message?.ToString() ?? string.Empty));
            }
        }

        public void Fatal(object message, Exception exception)
        {
            if (_logger.IsEnabled(LogLevel.Critical))
            {
                _logger.LogCritical(exception, Convert.ToString(message?.ToString() ?? string.Empty));
            }
        }

        /// <summary>
        /// The three fixed-argument overloads below build their own arrays for the reason given for
        /// DebugFormat(string, object).
        /// </summary>
        public void FatalFormat(string format, params object[] args)
        {
            _logger.LogCritical(format, args);
        }

        public void FatalFormat(string format, object arg0)
        {
            _logger.LogCritical(format, new object[] { arg0 });
        }

        public void FatalFormat(string format, object arg0, object arg1)
        {
            _logger.LogCritical(format, new object[] { arg0, arg1 });
        }

        public void FatalFormat(string format, object arg0, object arg1, object arg2)
        {
            _logger.LogCritical(format, new object[] { arg0, arg1, arg2 });
        }

        /// <summary>
        /// Provider-aware Critical variant; it skips formatting entirely when Critical is off.
        /// </summary>
        public void FatalFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (_logger.IsEnabled(LogLevel.Critical))
            {
                var message = string.Format(provider, format, args);
                _logger.LogCritical(message);
            }
        }

        /// <summary>
        /// Information counterpart of the event-ID pattern, gated on IsEnabled(Information).
        /// </summary>
        public void Info(int eventId, object message)
        {
            if (_logger.IsEnabled(LogLevel.Information))
            {
                using (_logger.BeginScope(new Dictionary<string, object> { [EventIdScopeName] = eventId }))
                {
                    _logger.LogInformation(Convert.ToString(message?.ToString() ?? string.Empty));
                }
            }
        }

        public void Info(int eventId, object message, Exception exception)
        {
            if (_logger.IsEnabled(LogLevel.Information))
            {
                using (_logger.BeginScope(new Dictionary<string, object> { [EventIdScopeName] = eventId }))
                {
                    _logger.LogInformation(exception, Convert.ToString(message?.ToString() ?? string.Empty));
                }
            }
        }

        public void Info(object message)
        {
            if (_logger.IsEnabled(LogLevel.Information))
            {
                _logger.LogInformation(Convert.ToString(message?.ToString() ?? string.Empty));
            }
        }

        public void Info(object message, Exception exception)
        {
            if (_logger.IsEnabled(LogLevel.Information))
            {
                _logger.LogInformation(exception, Convert.ToString(message?.ToString() ?? string.Empty));
            }
        }

        /// <summary>
        /// The template and args are forwarded unchanged, so formatting is left to the wrapped
        /// logger.
        /// </summary>
        public void InfoFormat(string format, params object[] args)
        {
            _logger.LogInformation(format, args);
        }

        public void InfoFormat(string format, object arg0)
        {
            _logger.LogInformation(format, new object[] { arg0 });
        }

        public void InfoFormat(string format, object arg0, object arg1)
        {
            _logger.LogInformation(format, new object[] { arg0, arg1 });
        }

        public void InfoFormat(string format, object arg0, object arg1, object arg2)
        {
            _logger.LogInformation(format, new object[] { arg0, arg1, arg2 });
        }

        public void InfoFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (_logger.IsEnabled(LogLevel.Information))
            {
                var message = string.Format(provider, format, args);
                _logger.LogInformation(message);
            }
        }

        /// <summary>
        /// The level is translated once and the same LogLevel is used for both the enabled check
        /// and the write, so the two can never disagree.
        /// </summary>
        public void Log(Level logLevel, object message)
        {
            var msLevel = TranslateLevel(logLevel);
            if (_logger.IsEnabled(msLevel))
            {
                _logger.Log(msLevel, Convert.ToString(message?.ToString() ?? string.Empty));
            }
        }

        public void Log(Level logLevel, object message, Exception exception)
        {
            var msLevel = TranslateLevel(logLevel);
            if (_logger.IsEnabled(msLevel))
            {
                _logger.Log(msLevel, exception, Convert.ToString(message?.ToString() ?? string.Empty));
            }
        }

        /// <summary>
        /// Unlike its provider-taking sibling, no IsEnabled check is made before forwarding the
        /// template and arguments.
        /// </summary>
        public void LogFormat(Level logLevel, string format, object[] args)
        {
            var msLevel = TranslateLevel(logLevel);

            _logger.Log(msLevel, format, args);
        }

        /// <summary>
        /// Same as the two-argument LogFormat, but the message is formatted locally with the
        /// provider, and only when the translated level is on.
        /// </summary>
        public void LogFormat(Level logLevel, IFormatProvider provider, string format, object[] args)
        {
            var msLevel = TranslateLevel(logLevel);

            if (_logger.IsEnabled(msLevel))
            {
                var message = string.Format(provider, format, args);
                _logger.Log(msLevel, message);
            }
        }

        /// <summary>
        /// Trace and Verbose event-ID methods are built the same way and both write at
        /// LogLevel.Trace.
        /// </summary>
        public void Trace(int eventId, object message)
        {
            if (_logger.IsEnabled(LogLevel.Trace))
            {
                using (_logger.BeginScope(new Dictionary<string, object> { [EventIdScopeName] = eventId }))
                {
                    _logger.LogTrace(Convert.ToString(message?.ToString() ?? string.Empty));
                }
            }
        }

        public void Trace(int eventId, object message, Exception exception)
        {
            if (_logger.IsEnabled(LogLevel.Trace))
            {
                using (_logger.BeginScope(new Dictionary<string, object> { [EventIdScopeName] = eventId }))
                {
                    _logger.LogTrace(exception, Convert.ToString(message?.ToString() ?? string.Empty));
                }
            }
        }

        /// <summary>
        /// Gated on the same Trace check as IsVerboseEnabled, so turning Trace off also silences
        /// Verbose.
        /// </summary>
        public void Verbose(int eventId, object message)
        {
            if (_logger.IsEnabled(LogLevel.Trace))
            {
                using (_logger.BeginScope(new Dictionary<string, object> { [EventIdScopeName] = eventId }))
                {
                    _logger.LogTrace(Convert.ToString(message?.ToString() ?? string.Empty));
                }
            }
        }

        public void Verbose(int eventId, object message, Exception exception)
        {
            if (_logger.IsEnabled(LogLevel.Trace))
            {
                using (_logger.BeginScope(new Dictionary<string, object> { [EventIdScopeName] = eventId }))
                {
                    _logger.LogTrace(exception, Convert.ToString(message?.ToString() ?? string.Empty));
                }
            }
        }

        /// <summary>
        /// Warning variant of the event-ID pattern. The scope key is the same EventIdScopeName used
        /// at every level.
        /// </summary>
        public void Warn(int eventId, object message)
        {
            if (_logger.IsEnabled(LogLevel.Warning))
            {
                using (_logger.BeginScope(new Dictionary<string, object> { [EventIdScopeName] = eventId }))
                {
                    _logger.LogWarning(Convert.ToString(message?.ToString() ?? string.Empty));
                }
            }
        }

        public void Warn(int eventId, object message, Exception exception)
        {
            if (_logger.IsEnabled(LogLevel.Warning))
            {
                using (_logger.BeginScope(new Dictionary<string, object> { [EventIdScopeName] = eventId }))
                {
                    _logger.LogWarning(exception, Convert.ToString(message?.ToString() ?? string.Empty));
                }
            }
        }

        public void Warn(object message)
        {
            if (_logger.IsEnabled(LogLevel.Warning))
            {
                _logger.LogWarning(Convert.ToString(message?.ToString() ?? string.Empty));
            }
        }

        public void Warn(object message, Exception exception)
        {
            if (_logger.IsEnabled(LogLevel.Warning))
            {
                _logger.LogWarning(exception, Convert.ToString(message?.ToString() ?? string.Empty));
            }
        }

        /// <summary>
        /// These forward to LogWarning with the same template-and-arguments handling as the other
        /// Format families.
        /// </summary>
        public void WarnFormat(string format, params object[] args)
        {
            _logger.LogWarning(format, args);
        }

        public void WarnFormat(string format, object arg0)
        {
            _logger.LogWarning(format, new object[] { arg0 });
        }

        public void WarnFormat(string format, object arg0, object arg1)
        {
            _logger.LogWarning(format, new object[] { arg0, arg1 });
        }

        public void WarnFormat(string format, object arg0, object arg1, object arg2)
        {
            _logger.LogWarning(format, new object[] { arg0, arg1, arg2 });
        }

        /// <summary>
        /// Formats with the provider after the Warning check passes, then logs the finished string.
        /// </summary>
        public void WarnFormat(IFormatProvider provider, string format, params object[] args)
        {
            if (_logger.IsEnabled(LogLevel.Warning))
            {
                var message = string.Format(provider, format, args);
                _logger.LogWarning(message);
            }
        }
        #endregion #ILog

        #region Helpers

        /// <summary>
        /// Checks log4net levels from highest to lowest, so the first threshold the value reaches
        /// wins. For example, Level.Warn lies between Notice and Error and maps to Warning, while
        /// Level.Fatal and Level.Emergency are at or above Severe and map to Critical.
        /// </summary>
        private static LogLevel TranslateLevel(Level logLevel)
        {
            // Level's comparison operators compare the levels' numeric values, so any custom level
            // also falls into the nearest band below it.
            if (logLevel >= Level.Severe)
            {
                return LogLevel.Critical;
            }
            if (logLevel >= Level.Error)
            {
                return LogLevel.Error;
            }
            // Notice is the lower edge of the Warning band, so both Notice and Warn become
            // LogLevel.Warning.
            if (logLevel >= Level.Notice)
            {
                return LogLevel.Warning;
            }
            if (logLevel >= Level.Info)
            {
                return LogLevel.Information;
            }
            // Debug is the lowest threshold checked. Levels at or above it, up to just below Info,
            // become Debug.
            if (logLevel >= Level.Debug)
            {
                return LogLevel.Debug;
            }
            // Everything below Debug, such as Level.Trace, Level.Verbose or Level.All, ends up at
            // Trace.
            return LogLevel.Trace;
        }

        /// <summary>
        /// Called only from the constructor. It names the parameter in the exception so the caller
        /// can see which argument was null.
        /// </summary>
        private void GuardAgainstImproperInitialization(ILogger logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException(nameof(logger));
            }
        }

        #endregion Helpers
    }
}
