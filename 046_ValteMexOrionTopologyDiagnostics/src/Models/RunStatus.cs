/*
 * Result of a run; Success is zero and therefore the default.
 */
namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Models
{
    public enum RunStatus
    {
        Success = 0,
        ServerError = 1,
    }
}
