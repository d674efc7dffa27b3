/*
 * Passes every argument unchanged to the static EventsDAL.InsertEvent; the installer registers it
 * as the singleton behind IEventsDalWrapper.
 */
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Orchestrators.Common.DAL
{
    public class EventsDalWrapper : IEventsDalWrapper
    {
        public void InsertEvent(int networkNode, int netObjectID, string netObjectType, int eventType, string message)
        {
            EventsDAL.InsertEvent(networkNode, netObjectID, netObjectType, eventType, message);
        }
    }
}
