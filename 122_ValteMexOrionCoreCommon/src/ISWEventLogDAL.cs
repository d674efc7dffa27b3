/*
 * Contract for writing messages to an event log with an EventLogEntryType and a category. One
 * overload also takes an explicit event id.
 */
using System.Diagnostics;

namespace ValteMex.Orion.Core.Common
{
    public interface ISWEventLogDAL
    {
        void WriteEvent(string message, EventLogEntryType eventType, SWEventLogCategory category);
        void WriteEvent(string message, EventLogEntryType eventType, int eventID, SWEventLogCategory category);
    }
}
