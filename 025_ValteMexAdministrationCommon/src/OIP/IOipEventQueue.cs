/*
 * Queue of OIP events: Enqueue adds one event, and DequeueAll returns the queued events as a
 * sequence.
 */
using System.Collections.Generic;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Administration.Common.OIP
{
    public interface IOipEventQueue
    {
        void Enqueue(OipEvent oipEvent);

        IEnumerable<OipEvent> DequeueAll();
    }
}
