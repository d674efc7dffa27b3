using ValteMex.Orion.Diagnostics.WebApi.Models;

namespace ValteMex.Orion.Diagnostics.WebApi
{
    /// <summary>
    /// Pushes live progress of a diagnostics object to connected web clients.
    /// </summary>
    public interface IUpdateBroker
    {
        /// <summary>
        /// Sends progress update to a web client
        /// </summary>
        void ReportProgress(DiagnosticsObject diagObject);
    }
}
