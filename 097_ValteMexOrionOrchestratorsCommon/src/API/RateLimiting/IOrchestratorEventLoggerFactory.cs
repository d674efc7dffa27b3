/*
 * Builds an event logger for an organization, optionally bound to a node.
 */
namespace ValteMex.Orion.Orchestrators.Common.API.RateLimiting
{
    public interface IOrchestratorEventLoggerFactory
    {
        IOrchestratorEventLogger GetOrchestratorEventLogger(string organizationId, int? nodeId = null);
    }
}
