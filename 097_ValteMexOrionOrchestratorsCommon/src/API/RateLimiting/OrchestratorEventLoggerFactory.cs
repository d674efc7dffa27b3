/*
 * Chooses an event logger by node id. With a node id it builds a new rate-limit event logger that
 * shares the injected data access objects; without one it returns the shared do-nothing logger.
 */
using System;
using ValteMex.Orion.Orchestrators.Common.DAL;

namespace ValteMex.Orion.Orchestrators.Common.API.RateLimiting
{
    public class OrchestratorEventLoggerFactory : IOrchestratorEventLoggerFactory
    {
        private readonly IOrchestratorDAL orchestratorDAL;
        private readonly IEventsDalWrapper eventsDalWrapper;

        public OrchestratorEventLoggerFactory(IOrchestratorDAL orchestratorDAL, IEventsDalWrapper eventsDalWrapper)
        {
            this.orchestratorDAL = orchestratorDAL ?? throw new ArgumentNullException(nameof(orchestratorDAL));
            this.eventsDalWrapper = eventsDalWrapper ?? throw new ArgumentNullException(nameof(eventsDalWrapper));
        }

        public IOrchestratorEventLogger GetOrchestratorEventLogger(string organizationId, int? nodeId = null)
        {
            if (nodeId != null)
            {
                // The built logger throws ArgumentNullException for a null organizationId; without
                // a node id the organization id is never checked.
                return new OrchestratorRateLimitReachedEventLogger(organizationId, nodeId.Value, orchestratorDAL, eventsDalWrapper);
            }

            return NullOrchestratorEventLogger.Instance;
        }
    }
}
