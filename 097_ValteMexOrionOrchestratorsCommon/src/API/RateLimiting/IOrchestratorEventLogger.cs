/*
 * Declares one parameterless method that writes an orchestrator event.
 */
namespace ValteMex.Orion.Orchestrators.Common.API.RateLimiting
{
    public interface IOrchestratorEventLogger
    {
        void WriteOrchestratorEvent();
    }
}
