/*
 * Writes Orion events through the core events DAL and stamps each one with this engine's ID, which
 * is looked up on first use and then cached in a static field. The async path queues the event on
 * the thread pool as a boxed struct and returns at once. Failures on that path are only logged.
 */
using System;
using System.Threading;

using ValteMex.Logging;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Models;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
    public class EventsDAL : IEventsDAL
    {
        private static readonly Log _log = new Log();

        /// <summary>
        /// Null until the first insert fetches it, after which every insert reuses the cached
        /// value.
        /// </summary>
        internal static int? myEngineID = null;


        public void InsertEvent(int networkNode, int netObjectId, string netObjectType, int eventType, string message)
        {
            EventsDAL.InsertOrionEvent(networkNode, netObjectId, netObjectType, eventType, message);
        }

        public void InsertEventAsync(int networkNode, int netObjectId, string netObjectType, int eventType, string message)
        {
            EventsDAL.InsertOrionEventAsync(networkNode, netObjectId, netObjectType, eventType, message);
        }

        private struct OrionEvent
        {
            public int NetworkNode;
            public int NetObjectId;
            public string NetObjectType;
            public int EventType;
            public string Message;
        }

        private static void InsertOrionEvent(int networkNode, int netObjectId, string netObjectType, int eventType, string message)
        {
            if (myEngineID == null)
                myEngineID = EngineDAL.GetMyEngineId();
            ValteMex.Orion.Core.Common.EventsDAL.InsertEvent(networkNode, netObjectId, netObjectType, eventType, message, myEngineID.Value);
        }

        public static void InsertOrionEventAsync(int networkNode, int netObjectId, string netObjectType, int eventType, string message)
        {
            ThreadPool.QueueUserWorkItem(InsertOrionEventBackground, new OrionEvent
            {
                NetworkNode = networkNode,
                NetObjectId = netObjectId,
                NetObjectType = netObjectType,
                EventType = eventType,
                Message = message
            });
        }

        /// <summary>
        /// Catches every exception, because an unhandled exception on a thread pool thread ends the
        /// process. The caller gets no signal that the insert failed.
        /// </summary>
        private static void InsertOrionEventBackground(object orionEvent)
        {
            try
            {
                OrionEvent eventObject = (OrionEvent)orionEvent;

                InsertOrionEvent(eventObject.NetworkNode, eventObject.NetObjectId, eventObject.NetObjectType, eventObject.EventType, eventObject.Message);
            }
            catch (System.Exception ex)
            {
                _log.Error(ex);
            }
        }
    }
}
