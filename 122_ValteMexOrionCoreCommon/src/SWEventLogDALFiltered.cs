/*
 * Event log writer that drops every Licensing-category message from both WriteEvent overloads and
 * passes all other categories to the base writer unchanged. A dropped message is recorded only in
 * the verbose log, and only when that level is on.
 */
using System.Diagnostics;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Filters specific categories of log events that would otherwise be logged when
    /// using the stock SWEventLogDALFull injector.
    /// </summary>
    class SWEventLogDALFiltered : SWEventLogDALFull
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Both overloads decide through this one check, so a category added here is filtered in
        /// both.
        /// </summary>
        private bool IsFiltered(SWEventLogCategory category)
        {
            return category == SWEventLogCategory.Licensing;
        }

        public override void WriteEvent(string message, EventLogEntryType eventType, SWEventLogCategory category)
        {
            if (this.IsFiltered(category))
            {
                if (log.IsVerboseEnabled)
                {
                    log.VerboseFormat("Suppressed event log message: eventType[{0}] with message {1}", eventType, message);
                }
            }
            else
            {
                base.WriteEvent(message, eventType, category);
            }
        }

        public override void WriteEvent(string message, EventLogEntryType eventType, int eventID, SWEventLogCategory category)
        {
            if (this.IsFiltered(category))
            {
                if (log.IsVerboseEnabled)
                {
                    // The arguments are passed as eventType, message, eventID, so placeholder {2}
                    // is the ID and {1} the message.
                    log.VerboseFormat("Suppressed event log message: eventType[{0}], eventID[{2}] with message {1}", eventType, message, eventID);
                }
            }
            else
            {
                base.WriteEvent(message, eventType, eventID, category);
            }
        }
    }
}
