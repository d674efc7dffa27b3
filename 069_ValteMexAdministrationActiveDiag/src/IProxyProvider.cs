/*
 * Hands out one proxy per ExecutionScenario and disposes them. ProxyProvider caches proxies and
 * replaces any that have become invalid.
 */
using ValteMex.Administration.ActiveDiagnosticsService.Contract;

namespace ValteMex.Administration.ActiveDiagnosticsService
{
    public interface IProxyProvider
    {
        ActiveDiagnosticsProxy GetProxyForScenario(ExecutionScenario executionScenario);
        void DisposeProxies();
    }
}
