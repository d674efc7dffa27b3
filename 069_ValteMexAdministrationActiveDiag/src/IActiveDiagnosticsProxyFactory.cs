/*
 * Creates an ActiveDiagnosticsProxy for a scenario. ProxyProvider calls it whenever it holds no
 * valid cached proxy.
 */
using ValteMex.Administration.ActiveDiagnosticsService.Contract;

namespace ValteMex.Administration.ActiveDiagnosticsService
{
    public interface IActiveDiagnosticsProxyFactory
    {
        ActiveDiagnosticsProxy CreateProxyForScenario(ExecutionScenario executionScenario);
    }
}
