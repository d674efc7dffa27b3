/*
 * Sends IDiagnosticLog debug output to an ILogger created for the ActiveDiagnosticsContract type,
 * so these messages are logged under that type rather than under this adapter.
 */
using System;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Orion.ActiveDiagnostics.Contract;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    public class DiagnosticLogAdapter : IDiagnosticLog
    {
        private readonly ILogger logger;

        public DiagnosticLogAdapter(Func<Type, ILogger> loggerFactory)
        {
            logger = loggerFactory(typeof(ActiveDiagnosticsContract));
        }

        public void Debug(object message)
        {
            // A null message throws NullReferenceException here.
            logger.Debug(message.ToString());
        }

        public void DebugFormat(string format, params object[] args)
        {
            // string.Format uses the current culture and throws FormatException when the format
            // refers to more arguments than were passed.
            logger.Debug(string.Format(format, args));
        }
    }
}
