/*
 * Wraps a web download task with a local cache check. Start completes at once without downloading
 * when the destination file already has the expected checksum, or merely exists when the checksum
 * is the ignore sentinel. Otherwise Start runs the wrapped task and copies its final status back;
 * ForceDownload always takes this download path. Size properties report the wrapped task's numbers
 * while downloading and a fixed 1 of 1 when the cached file is used, so progress reads as
 * complete.
 */
using System;
using System.Threading.Tasks;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.IO;

namespace ValteMex.Administration.Downloader;

public class CachedDownloadTask : IDownloadTask, IDisposable
{
    private const int FileSizeForProgressReportWhenFileAlreadyExists = 1;
    private readonly DownloadResource downloadResource;
    private readonly DownloadOptions downloadOptions;
    private readonly string fileLocation;
    private readonly IDownloadTask webDownloadTask;
    private readonly IChecksumVerifier checksumVerifier;
    private readonly IFile file;
    private readonly ILogger logger;
    private readonly bool ignoringChecksumVerification;
    private ProgressStatus downloadStatus;
    /// <summary>
    /// Starts true so size queries before Start go to the wrapped task; it becomes false only when
    /// the cached file is accepted.
    /// </summary>
    private bool downloadingFromWeb;

    public CachedDownloadTask(DownloadResource downloadResource, DownloadOptions downloadOptions, string fileLocation, IDownloadTask webDownloadTask, IChecksumVerifier checksumVerifier, IFile file, Func<System.Type, ILogger> loggerFactory)
    {
        Require.NotNull(downloadResource, nameof (downloadResource));
        Require.NotNull(downloadOptions, nameof (downloadOptions));
        Require.NotNull(fileLocation, nameof (fileLocation));
        Require.NotNull(webDownloadTask, nameof (webDownloadTask));
        Require.NotNull(checksumVerifier, nameof (checksumVerifier));
        Require.NotNull(file, nameof (file));
        Require.NotNull(loggerFactory, nameof (loggerFactory));
        this.downloadResource = downloadResource;
        this.downloadOptions = downloadOptions;
        this.fileLocation = fileLocation;
        this.webDownloadTask = webDownloadTask;
        this.checksumVerifier = checksumVerifier;
        this.file = file;
        this.logger = loggerFactory(this.GetType());
        // Case-insensitive match against the sentinel; a null Checksum compares unequal, so
        // verification stays on.
        this.ignoringChecksumVerification = DownloaderParameters.IgnoreChecksumVerificationValue.Equals(downloadResource.Checksum, StringComparison.InvariantCultureIgnoreCase);
        this.downloadStatus = ProgressStatus.Stopped;
        this.downloadingFromWeb = true;
    }

    public ProgressStatus DownloadStatus => this.downloadStatus;

    public long DownloadedSize => this.downloadingFromWeb ? this.webDownloadTask.DownloadedSize : 1L;

    public long TotalSize => this.downloadingFromWeb ? this.webDownloadTask.TotalSize : 1L;

    public Uri Url => this.downloadResource.Uri;

    public string FinalDestination => this.fileLocation;

    public string DownloadLocation => string.Empty;

    /// <summary>
    /// Dispose and Cancel always go to the wrapped task, even when the cached file was used and
    /// that task never started.
    /// </summary>
    public void Dispose() => this.webDownloadTask.Dispose();

    public Task Start()
    {
        this.downloadStatus = ProgressStatus.Running;
        return this.DownloadFile();
    }

    public void Cancel() => this.webDownloadTask.Cancel();

    private Task DownloadFile()
    {
        if (this.FileWithChecksumAlreadyExists(this.downloadResource.Checksum))
        {
            this.downloadStatus = ProgressStatus.Succeeded;
            this.downloadingFromWeb = false;
            this.logger.Info(("Correct destination file " + this.fileLocation + " already exists, skipping download"));
            return Task.FromResult<bool>(true);
        }
        this.downloadingFromWeb = true;
        this.logger.Debug(("Destination file " + this.fileLocation + " does not exist or checksum is invalid and it will be downloaded again."));
        // The continuation runs however the wrapped task ends. It copies the wrapped status and
        // rethrows its AggregateException so the returned task faults. A cancelled wrapped task
        // carries no exception, so the returned task then completes normally with the copied
        // status.
        return this.webDownloadTask.Start().ContinueWith(prevTask =>
        {
            this.downloadStatus = this.webDownloadTask.DownloadStatus;
            if (prevTask.Exception != null)
                throw prevTask.Exception;
        });
    }

    /// <summary>
    /// ForceDownload overrides both checks; otherwise the checksum verifier decides, unless the
    /// sentinel is set, in which case existence alone counts.
    /// </summary>
    private bool FileWithChecksumAlreadyExists(string expectedChecksum)
    {
        if (this.downloadOptions.ForceDownload)
        {
            this.logger.Info(("Forcing download file: " + this.fileLocation));
            return false;
        }
        if (!this.ignoringChecksumVerification)
            return this.checksumVerifier.IsChecksumCorrect(this.fileLocation, expectedChecksum);
        this.logger.Info(("Ignoring checksum verification for file: " + this.fileLocation));
        return this.file.Exists(this.fileLocation);
    }
}
