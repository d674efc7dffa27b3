/*
 * Contract for publishing a single diagnostic result as an update.
 */
using ValteMex.Orion.TopologyDiagnostics.WebApi.Models;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Services
{
    public interface IUpdateBroker
    {
        void PublishDiagnosticResult(ActiveDiagnosticResult result);
    }
}
