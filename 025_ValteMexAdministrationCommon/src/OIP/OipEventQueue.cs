/*
 * Holds events in a thread-safe FIFO until OipHandler can transmit them.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Administration.Common.OIP
{
    public class OipEventQueue : IOipEventQueue
    {
        private readonly ConcurrentQueue<OipEvent> oipEvents = new ConcurrentQueue<OipEvent>();

        public void Enqueue(OipEvent oipEvent)
        {
            oipEvents.Enqueue(oipEvent);
        }

        /// <summary>
        /// Lazy: items leave the queue only as the caller enumerates, and items added during
        /// enumeration are also yielded.
        /// </summary>
        public IEnumerable<OipEvent> DequeueAll()
        {
            while (oipEvents.TryDequeue(out var oipEvent))
            {
                yield return oipEvent;
            }
        }
    }
}
