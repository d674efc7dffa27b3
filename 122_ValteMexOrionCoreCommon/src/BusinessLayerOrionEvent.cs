/*
 * Every overload ends in EventsDAL.InsertEvent, and the shorter forms fill in defaults: the
 * two-argument form passes zero for node and object ID, and the four-argument form passes an empty
 * object type.
 */
using ValteMex.Logging;
using ValteMex.InformationService.Linq;
using ValteMex.Orion.Core.Models;
using ValteMex.Orion.Core.Common.BusinessLayer;

namespace ValteMex.Orion.Core.Common
{
	public static class BusinessLayerOrionEvent
	{
        public static void WriteEvent(string eventMessage, int eventType, int nodeID, int netObjectId)
        {
            // Goes to the five-argument overload that takes an integer object ID.
            WriteEvent(eventMessage,  eventType, nodeID, netObjectId, "");
        }

        /// <summary>
        /// The object is identified by a string here, and the DAL receives the value before the
        /// type, the reverse of this method's parameter order.
        /// </summary>
        public static void WriteEvent(string eventMessage, int eventType, int nodeID, string netObjectType, string netObjectValue)
        {
                // call general method
                EventsDAL.InsertEvent(nodeID, netObjectValue, netObjectType, eventType, eventMessage);

        }

        public static void WriteEvent(string eventMessage, int eventType, int nodeID, int netObjectId, string netObjectType)
        {
                // call general method
                EventsDAL.InsertEvent(nodeID, netObjectId, netObjectType, eventType, eventMessage);

        }


        /// <summary>
        /// Goes through the four-argument overload and then the five-argument one.
        /// </summary>
        public static void WriteEvent(string eventMessage, int eventType)
        {
            // call general method
            WriteEvent(eventMessage, eventType, 0, 0);
        }

	}
}
