/*
 * Forwards event log writes to SWEventLogging.WriteEntry unchanged, behind ISwEventLoggingWrapper.
 */
namespace ValteMex.Orion.LogMgmt.Common.Utility
{
    using System.Diagnostics;
    using Orion.Common;

    internal class SwEventLoggingWrapper : ISwEventLoggingWrapper
    {
        public void WriteEntry(string message, EventLogEntryType logEntryType, int eventId)
        {
            SWEventLogging.WriteEntry(message, logEntryType, eventId);
        }
    }
}
