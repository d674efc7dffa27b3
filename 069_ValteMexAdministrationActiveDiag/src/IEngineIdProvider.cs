/*
 * Supplies this machine's server id. EngineIdProvider returns 0 when none is found.
 */
namespace ValteMex.Administration.ActiveDiagnosticsService
{
    public interface IEngineIdProvider
    {
        int GetOrionServerId();
    }
}
