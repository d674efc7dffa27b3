using System;
using System.Threading.Tasks;
using ValteMex.Administration.Contract;

namespace ValteMex.Administration.Downloader
{
    /// <summary>
    /// Downloads one file at a time and reports progress; the task ends with the final status.
    /// </summary>
    public interface IDownloader : IDisposable
    {
        event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        Task<ProgressStatus> DownloadFile(Uri url, string destination);

        Task<ProgressStatus> DownloadFile(DownloaderArguments arguments);

        void Cancel();
    }

    /// <summary>
    /// Downloads over HTTP(S) from the installer repository.
    /// </summary>
    public interface IWebDownloader : IDownloader
    {
    }

    /// <summary>
    /// Downloads from the main server through its file transfer service.
    /// </summary>
    public interface IWcfDownloader : IDownloader
    {
    }

    /// <summary>
    /// Chooses between the main server and the web for each download.
    /// </summary>
    public interface IUniversalDownloader : IDownloader
    {
    }

    public interface IDownloaderFactory
    {
        IDownloader Create(IDownloaderControl downloaderControl);
    }

    /// <summary>
    /// ForceFallback makes the downloaders of one source fall back to their second source.
    /// </summary>
    public interface IDownloaderControl
    {
        bool ForceFallback { get; set; }
    }

    public interface IDownloaderControlSource
    {
        void SetForceFallback();

        void ResetForceFallback();

        IDownloaderControl GetControl();
    }
}
