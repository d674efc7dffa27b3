/*
 * Logging sink the factory, resolver and contract use for debug messages and errors.
 */
using System;

namespace ValteMex.Diagnostics.Contract
{
    public interface IDiagnosticLog
    {
        void Debug(object message);
        void DebugFormat(string format, params object[] args);
        void Error(Exception e);
    }
}
