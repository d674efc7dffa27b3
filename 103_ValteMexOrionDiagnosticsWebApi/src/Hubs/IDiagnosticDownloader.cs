/*
 * A downloader queues diagnostics objects with their run parameters for download. A factory builds
 * a downloader from a reporter and a sleep interval.
 */
using ValteMex.Orion.Diagnostics.WebApi.Models;
using ValteMex.Orion.Diagnostics.WebApi.Services;

namespace ValteMex.Orion.Diagnostics.WebApi.Hubs
{
    public interface IDiagnosticDownloader
    {
        void Queue(DiagnosticsObject diagnosticsObject, RunDiagnosticsParameters parameters);
    }

    public interface IDiagnosticDownloaderFactory
    {
        IDiagnosticDownloader Create(IDiagnosticsReporter reporter, int sleepInterval);
    }
}
