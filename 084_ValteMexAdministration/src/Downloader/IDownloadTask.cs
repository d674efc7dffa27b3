using System;
using System.Threading.Tasks;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;

namespace ValteMex.Administration.Downloader
{
    /// <summary>
    /// One file of a download request: where it comes from, where it ends up and how far it got.
    /// </summary>
    public interface IDownloadTask : IDisposable
    {
        Uri Url { get; }

        string DownloadLocation { get; }

        string FinalDestination { get; }

        ProgressStatus DownloadStatus { get; }

        long DownloadedSize { get; }

        long TotalSize { get; }

        Task Start();

        void Cancel();
    }

    public interface IDownloadTaskFactory
    {
        IDownloadTask CreateTask(DownloadResource downloadResource, DownloadOptions downloadOptions);
    }
}
