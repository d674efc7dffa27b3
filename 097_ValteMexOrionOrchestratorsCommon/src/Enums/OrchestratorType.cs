/*
 * Enumerates orchestrator kinds, with Unknown as the zero default.
 */
namespace ValteMex.Orion.Orchestrators.Common.Enums
{
    public enum OrchestratorType
    {
        Unknown,
        Meraki,
        VeloCloud
    }
}
