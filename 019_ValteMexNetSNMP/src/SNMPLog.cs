/*
 * Routes SNMP library log calls to named ILogger instances held in one case-insensitive
 * dictionary. Each call first makes sure configuration has run under a lock. That is either the
 * default Configure, which loads a config file beside the application and registers five loggers,
 * or a caller's ConfigureCustom. A log name is then split into a dictionary key and a level, and
 * the matching logger is asked whether that level is enabled or is given the message.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ValteMex.Net.SNMP
{
    public static class SNMPLog
    {

        /// <summary>
        /// Tries each name in order and stops at the first whose logger reports its level enabled.
        /// For example, with {"TLV", "Main"} and TLV's Debug level off, the message also goes to
        /// Main at Debug.
        /// </summary>
        internal static void LogMessage(string[] LogNames, string Message)
        {
            for (int x = 0; x != LogNames.Length; x++)
            {
                if (LogMessage(LogNames[x], Message))
                    break;
            }
        }

        internal static bool IsLogEnabled(string LogName)
        {
            // Locks on the mainLog delegate object as a shared monitor, so only one thread runs
            // Configure.
            lock (mainLog)
            {
                if (configured == false)
                {
                    Configure();
                }
            }

            GetLogNameAndLevel(LogName, out var internalLogName, out var level);
            ILogger theLog = GetTheLog(internalLogName);
            if (theLog != null)
            {
                switch (level)
                {
                    case "Verbose":
                        return theLog.IsVerboseEnabled;
                    case "Debug":
                        return theLog.IsDebugEnabled;
                    case "Warn":
                        return theLog.IsWarnEnabled;
                    case "Error":
                        return theLog.IsErrorEnabled;
                    case "Info":
                        return theLog.IsInfoEnabled;
                }
            }

            return false;
        }

        /// <summary>
        /// Hands the dictionary to the caller to fill and marks configuration as done, so the
        /// default Configure never runs afterwards. If it is called after Configure, the action
        /// sees the loggers already registered.
        /// </summary>
        public static void ConfigureCustom(Action<Dictionary<string, ILogger>> registerLoggersAction)
        {
            lock (mainLog)
            {
                registerLoggersAction.Invoke(Logs);
                configured = true;
            }
        }

        private static void Configure()
        {
            ValteMex.Logging.Log.Configure(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ValteMex.Net.SNMP.Logging.cfg"));

            // Clearing first keeps the following Add calls from throwing on keys that already
            // exist.
            Logs.Clear();
            Logs.Add("Main", mainLog());
            Logs.Add("TLV", TLVLog());
            Logs.Add("request", requestLog());
            Logs.Add("manager", managerLog());
            Logs.Add("recvLog", recvLog());

            configured = true;
        }

        /// <summary>
        /// The level names and "Main" map to the Main logger at that level, with "Main" meaning
        /// Debug. Any other name is used as the dictionary key at Debug, so "TLV" or "request"
        /// select those loggers.
        /// </summary>
        private static void GetLogNameAndLevel(string logName, out string internalLogName, out string level)
        {
            switch (logName)
            {
                case "Main":
                    internalLogName = "Main";
                    level = "Debug";
                    break;
                case "Debug":
                    internalLogName = "Main";
                    level = "Debug";
                    break;
                case "Warn":
                    internalLogName = "Main";
                    level = "Warn";
                    break;
                case "Error":
                    internalLogName = "Main";
                    level = "Error";
                    break;
                case "Info":
                    internalLogName = "Main";
                    level = "Info";
                    break;
                case "Verbose":
                    internalLogName = "Main";
                    level = "Verbose";
                    break;
                default:
                    internalLogName = logName;
                    level = "Debug";
                    break;
            }
        }

        /// <summary>
        /// An unknown name yields null, and the callers then return false without logging.
        /// </summary>
        private static ILogger GetTheLog(string internalLogName)
        {
            Logs.TryGetValue(internalLogName, out var theLog);
            return theLog;
        }

        /// <summary>
        /// Writes the message at the mapped level and returns whether that level is enabled, which
        /// the array overload uses to decide whether to stop.
        /// </summary>
        internal static bool LogMessage(string LogName, string Message)
        {
            lock (mainLog)
            {
                if (configured == false)
                {
                    Configure();
                }
            }

            GetLogNameAndLevel(LogName, out var internalLogName, out var level);
            ILogger theLog = GetTheLog(internalLogName);
            if (theLog != null)
            {
                switch (level)
                {
                    case "Verbose":
                        theLog.Verbose(Message);
                        return theLog.IsVerboseEnabled;
                    case "Debug":
                        theLog.Debug(Message);
                        return theLog.IsDebugEnabled;
                    case "Warn":
                        theLog.Warn(Message);
                        return theLog.IsWarnEnabled;
                    case "Error":
                        theLog.Error(Message);
                        return theLog.IsErrorEnabled;
                    case "Info":
                        theLog.Info(Message);
                        return theLog.IsInfoEnabled;
                }
            }

            return false;
        }

        // ReSharper disable once InconsistentNaming
        private static bool configured;
        /// <summary>
        /// Keys are compared ordinally without case, so "Request" and "request" find the same
        /// logger.
        /// </summary>
        private static readonly Dictionary<string, ILogger> Logs = new Dictionary<string, ILogger>(StringComparer.OrdinalIgnoreCase);

        private static readonly Func<Logger> mainLog = () => new Logger("Main");
        private static readonly Func<Logger> TLVLog = () => new Logger("TLV");
        private static readonly Func<Logger> requestLog = () => new Logger("Request");
        private static readonly Func<Logger> managerLog = () => new Logger("Manager");
        private static readonly Func<Logger> recvLog = () => new Logger("Recv");
    }
}
