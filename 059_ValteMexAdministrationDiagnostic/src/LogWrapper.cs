/*
 * Adapts the administration logger to the diagnostics library's IDiagnosticLog and prepends a
 * fixed prefix to every message. The constructor appends a space to the prefix once, so
 * ContractProvider's "DOW:" produces lines such as "DOW: text".
 */
using ValteMex.Diagnostics.Contract;
using Logger = ValteMex.Administration.Contract.Logger;

namespace ValteMex.Administration.DiagnosticsService
{
    internal class LogWrapper : IDiagnosticLog
    {
        public LogWrapper(Logger.ILogger log, string prefix)
        {
            this.log = log;
            this.prefix = prefix + " ";
        }

        public void Debug(object message)
        {
            this.log.Debug(this.prefix + message);
        }

        public void DebugFormat(string format, params object[] args)
        {
            this.log.DebugFormat(this.prefix + format, args);
        }

        public void Error(System.Exception e)
        {
            this.log.Error(this.prefix + e);
        }

        private readonly Logger.ILogger log;
        private readonly string prefix;
    }
}
