/*
 * Writes a rate-limit-reached event for one node, but only while the node is an orchestrator and
 * is not yet flagged as having reached its limit. All values are fixed at construction, and null
 * arguments are rejected there. Any exception from the checks or the insert is logged and
 * swallowed, so callers never see a failure.
 */
using System;
using ValteMex.Logging;
using ValteMex.Orion.Orchestrators.Common.DAL;
using ValteMex.Orion.Orchestrators.Strings;

namespace ValteMex.Orion.Orchestrators.Common.API.RateLimiting
{
    public class OrchestratorRateLimitReachedEventLogger : IOrchestratorEventLogger
    {
        private static readonly Log log = new Log();
        private const int OrchestratorRateLimitReachedEventType = 620;
        private readonly string organizationId;
        private readonly int nodeId;
        private readonly IOrchestratorDAL orchestratorDAL;
        private readonly IEventsDalWrapper eventsDalWrapper;

        public OrchestratorRateLimitReachedEventLogger(string organizationId, int nodeId, IOrchestratorDAL orchestratorDAL, IEventsDalWrapper eventsDalWrapper)
        {
            this.nodeId = nodeId;
            this.organizationId = organizationId ?? throw new ArgumentNullException(nameof(organizationId));
            this.orchestratorDAL = orchestratorDAL ?? throw new ArgumentNullException(nameof(orchestratorDAL));
            this.eventsDalWrapper = eventsDalWrapper ?? throw new ArgumentNullException(nameof(eventsDalWrapper));
        }

        /// <summary>
        /// Logs orchestrator event in Orion database
        /// </summary>
        public void WriteOrchestratorEvent()
        {
            try
            {
                // Both checks run on every call, and the else branch covers a node that is not an
                // orchestrator as well as one already flagged.
                if (orchestratorDAL.IsOrchestratorNode(nodeId) && !orchestratorDAL.HasRateLimitReached(nodeId))
                {
                    log.DebugFormat("Writing Orchestrator Rate Limit Exceeded event for node '{0}'", nodeId);
                    // The node id is passed as both the network node and the object id, with
                    // object type N and the constant event type; the message resource is formatted
                    // with the organization id.
                    eventsDalWrapper.InsertEvent(nodeId, nodeId, "N", OrchestratorRateLimitReachedEventType,
                        string.Format(Resources.EventMessage_OrchestratorRateLimitReached, organizationId));
                }
                else
                {
                    log.DebugFormat("Skipping writing Orchestrator Rate Limit Exceeded event for node '{0}' because rate limit was already reached before", nodeId);
                }
            }
            catch (Exception exception)
            {
                log.ErrorFormat("Exception when writing Orchestrator Rate Limit Exceeded event for node '{0}'. Skipping writing the event. {1}", nodeId, exception);
            }
        }
    }
}
