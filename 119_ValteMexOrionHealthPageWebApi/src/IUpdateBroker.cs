using ValteMex.Orion.HealthPage.WebApi.Models;

namespace ValteMex.Orion.HealthPage.WebApi
{
    /// <summary>
    /// Contract that publishes one active diagnostic result per call.
    /// </summary>
    public interface IUpdateBroker
    {
        void PublishDiagnosticResult(ActiveDiagnosticResult result);
    }
}
