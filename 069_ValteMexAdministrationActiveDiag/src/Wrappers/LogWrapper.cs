/*
 * Adapts ILogger to IDiagnosticLog by putting a fixed prefix and a space before each debug
 * message. For example, prefix "[Suite]" and message "done" log "[Suite] done".
 */
using ValteMex.Administration.Contract.Logger;
using ValteMex.Orion.ActiveDiagnostics.Contract;

namespace ValteMex.Administration.ActiveDiagnosticsService.Wrappers
{
    internal class LogWrapper : IDiagnosticLog
    {
        private readonly ILogger log;
        private readonly string prefix;

        public LogWrapper(ILogger log, string prefix)
        {
            this.log = log;
            this.prefix = prefix + " ";
        }

        public void Debug(object message)
        {
            log.Debug(prefix + message);
        }

        public void DebugFormat(string format, params object[] args)
        {
            // The prefix becomes part of the format string, so any braces in it are read as format
            // items.
            log.DebugFormat(prefix + format, args);
        }
    }
}
