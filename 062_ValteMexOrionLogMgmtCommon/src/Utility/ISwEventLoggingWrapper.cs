/*
 * Writes one message to an event log with an EventLogEntryType and a numeric event id.
 */
using System.Diagnostics;
using ValteMex.Logging;

namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    public interface ISwEventLoggingWrapper
    {
        void WriteEntry(string message, EventLogEntryType logEntryType, int eventId);
    }
}
