using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Filters specific categories of log events that would otherwise be logged when
    /// using the stock OrionEventsDALFull injector.
    /// </summary>
    class OrionEventsDALFiltered : OrionEventsDALFull
    {
        private static readonly Log log = new Log();

        public override void WriteEvent(string message, int eventTypeID, OrionEventCategory category)
        {
            // Licensing events are dropped from the event store; every other category passes to
            // the base writer unchanged.
            if (category == OrionEventCategory.Licensing)
            {
                // Avoids formatting the message unless verbose logging is on.
                if (log.IsVerboseEnabled)
                {
                    log.VerboseFormat("Suppressed orion event message: eventTypeID[{0}] with message {1}", eventTypeID, message);
                }
            }
            else
            {
                base.WriteEvent(message, eventTypeID, category);
            }
        }
    }
}
