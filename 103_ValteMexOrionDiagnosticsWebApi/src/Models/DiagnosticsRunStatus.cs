/*
 * States a diagnostics run reports, from running and archive creation through download, including
 * the distinct failure outcomes.
 */
namespace ValteMex.Orion.Diagnostics.WebApi.Models
{
    public enum DiagnosticsRunStatus
    {
        Running,
        Error,
        Timeout,
        Cancelled,
        ArchiveCreated,
        Downloading,
        Downloaded,
        DownloadError,
        DownloadErrorNoSpace
    }
}
