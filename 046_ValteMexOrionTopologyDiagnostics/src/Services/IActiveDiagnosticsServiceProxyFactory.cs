/*
 * Creates a diagnostics service proxy bound to the given server host.
 */
namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Services
{
    public interface IActiveDiagnosticsServiceProxyFactory
    {
        IActiveDiagnosticsServiceProxy CreateForServer(string serverHost);
    }
}
