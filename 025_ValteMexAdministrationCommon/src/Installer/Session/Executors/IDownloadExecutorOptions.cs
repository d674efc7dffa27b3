/*
 * Download settings: whether to force a download, and how often to report progress, in
 * milliseconds.
 */
namespace ValteMex.Administration.Common.Installer.Session.Executors
{
    public interface IDownloadExecutorOptions
    {
        bool ForceDownload { get; }
        int DownloadingReportFrequencyInMilliseconds { get; }
    }
}
