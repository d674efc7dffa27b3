/*
 * Routes telemetry events either straight to the OIP client or into a queue for later. The
 * administration-service flag and the event type are read once, in the constructor, from a process
 * environment variable, so later changes to that variable are not seen. SendEvent transmits
 * directly when the client can transmit and otherwise queues the event. SetOipOptIn and
 * FinalizeSending both call FlushCachedData, which replays the queue once transmission is allowed.
 */
using System;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Administration.Common.OIP
{
    public class OipHandler : IOipHandler
    {
        private readonly IOipClient oipClient;
        private readonly IOipEventQueue oipEventQueue;
        private readonly IOipSystemDescriptionCollector oipSystemDescriptionCollector;
        /// <summary>
        /// Fixed at construction by DefineEventType and stamped on every sent or queued event.
        /// </summary>
        private string eventType;
        private bool isAdministrationService;

        public OipHandler(IOipClient oipClient, IOipEventQueue oipEventQueue, IOipSystemDescriptionCollector oipSystemDescriptionCollector)
        {
            Require.NotNull(oipClient, nameof(oipClient));
            Require.NotNull(oipEventQueue, nameof(oipEventQueue));
            Require.NotNull(oipSystemDescriptionCollector, nameof(oipSystemDescriptionCollector));
            this.oipClient = oipClient;
            this.oipEventQueue = oipEventQueue;
            this.oipSystemDescriptionCollector = oipSystemDescriptionCollector;

            DefineEventType();
        }

        public void SendEvent(string name, string message, bool success, bool forceSending = false)
        {
            // Inside the administration service, only forced events go through; the rest are
            // dropped silently, not queued.
            if (isAdministrationService && !forceSending)
            {
                return;
            }

            if (this.oipClient.CanTransmit)
            {
                this.oipSystemDescriptionCollector.CollectIfNeeded();
                this.oipClient.Event(this.eventType, name, message, success);
            }
            else
            {
                // Queued events carry a zero duration and the time they were queued, in UTC,
                // rather than the time they are sent.
                this.oipEventQueue.Enqueue(
                    new OipEvent
                    {
                        DurationMs = 0,
                        EventName = name,
                        EventType = this.eventType,
                        Message = message,
                        Succeeded = success,
                        Timestamp = DateTime.UtcNow
                    });
            }
        }

        public void SetOipOptIn(bool canSend)
        {
            // Flushing right after applying the choice sends whatever was queued while sending was
            // not yet allowed.
            this.oipClient.ApplyOptInFromUser(canSend);
            this.FlushCachedData();
        }

        public void FlushCachedData()
        {
            // The system description is collected even when transmission is not allowed, before
            // the queue is checked.
            this.oipSystemDescriptionCollector.CollectIfNeeded();
            if (oipClient.CanTransmit)
            {
                this.oipEventQueue.DequeueAll().ForEach(
                    e => oipClient.Event(e.EventType, e.EventName, e.Message, e.Succeeded, e.DurationMs));
            }
        }

        public void FinalizeSending()
        {
            FlushCachedData();
            // Remaining queued events are flushed before the client finishes transmission, so none
            // are left behind.
            oipClient.FinishEventsTransmission();
        }

        private void DefineEventType()
        {
            // The match is case-sensitive, so only the exact text "True" marks the administration
            // service. OipInitializer writes a system variable with this name.
            isAdministrationService = "True".Equals(Environment.GetEnvironmentVariable("_SWI_IsAdministrationService", EnvironmentVariableTarget.Process));
            eventType = isAdministrationService ? OipStrings.AdministrationServiceName : OipStrings.OrionFalconInstallerName;
        }
    }
}
