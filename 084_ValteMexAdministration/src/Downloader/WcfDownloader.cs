/*
 * Downloads one package file from a WCF file-transfer service into a local path and retries when a
 * transfer fails. DownloadFile creates the target folder, builds a fresh WcfDownloadState kept in
 * a field, and runs DownloadFileWithRetry away from the caller's context. DownloadFileWithRetry
 * opens the destination once and calls TryDownloadFile repeatedly. TryDownloadFile picks the file
 * name to request and calls FetchFile. FetchFile reads the length from the proxy, then either
 * streams from the current offset with overlapped asynchronous writes from pooled buffers, or
 * pulls fixed-size chunks in legacy mode. Cancel only sets a flag on the shared state, and the
 * read loops check it after each chunk.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Downloader.Exceptions;
using SystemInterface.IO;

using static System.DateTime;

namespace ValteMex.Administration.Downloader
{
    public class WcfDownloader : IWcfDownloader
    {
        private readonly Func<IFileTransferServiceProxy> installerFileTransferServiceProxyFactory;
        private readonly IPath path;
        private readonly IDirectory directory;
        private readonly IFile file;
        private readonly ILogger logger;
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly IOptions options;
        /// <summary>
        /// Bytes requested per stream read or per legacy chunk; always a multiple of 4096, between
        /// 4 KB and 1 MB.
        /// </summary>
        private readonly int downloadBufferSize;
        /// <summary>
        /// Zero disables the check; a positive value makes HandleDownloadCancel throw once
        /// TotalBytesRead reaches it.
        /// </summary>
        private readonly long downloaderFailAfterBytes;
        /// <summary>
        /// State of the most recently started download; Cancel acts on whatever this refers to.
        /// </summary>
        private WcfDownloadState state;

        public WcfDownloader(Func<IFileTransferServiceProxy> installerFileTransferServiceProxyFactory, IPath path, IDirectory directory, IFile file, IInstallerPathsProvider installerPathsProvider, Func<Type, ILogger> loggerFactory, IOptions options)
        {
            Require.NotNull(installerFileTransferServiceProxyFactory, nameof(installerFileTransferServiceProxyFactory));
            Require.NotNull(path, nameof(path));
            Require.NotNull(directory, nameof(directory));
            Require.NotNull(file, nameof(file));
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(options, nameof(options));

            this.installerFileTransferServiceProxyFactory = installerFileTransferServiceProxyFactory;
            this.path = path;
            this.directory = directory;
            this.file = file;
            this.installerPathsProvider = installerPathsProvider;
            this.options = options;

            logger = loggerFactory(GetType());

            // Example: a configured 10000 becomes 10000 / 4096 * 4096 = 8192. Values that fail to
            // parse or fall outside 4096..1048576 use 65536 instead.
            if (int.TryParse(ConfigurationManager.AppSettings["DownloadBufferSize"], out int configuredDownloadBufferSize)
                && configuredDownloadBufferSize >= 4 * 1024
                && configuredDownloadBufferSize <= 1024 * 1024)
            {
                this.downloadBufferSize = configuredDownloadBufferSize / 4096 * 4096; // must fit into 4KB pages
            }
            else
            {
                this.downloadBufferSize = 65536;
            }

            // Only a positive value turns this on, and every download then fails partway, so it is
            // logged as a warning.
            if (long.TryParse(ConfigurationManager.AppSettings["WcfDownloaderFailAfterBytes"], out long configuredWcfDownloaderFailAfterBytes)
                && configuredWcfDownloaderFailAfterBytes > 0)
            {
                logger.WarnFormat("WcfDownloaderFailAfterBytes={0}, Download will fail!", configuredWcfDownloaderFailAfterBytes);
                this.downloaderFailAfterBytes = configuredWcfDownloaderFailAfterBytes;
            }
        }

        /// <summary>
        /// The empty delegate lets the loops raise the event without a null check when nobody
        /// subscribes; the sender passed is always null.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged = delegate { };

        public async Task<ProgressStatus> DownloadFile(Uri url, string destination)
        {
            // A destination with no directory part yields an empty name, so no folder is created.
            var dir = this.path.GetDirectoryName(destination);
            if (!string.IsNullOrWhiteSpace(dir) && !this.directory.Exists(dir))
            {
                this.directory.CreateDirectory(dir);
            }

            logger.Debug("Wcf download initiated for file: '" + destination + "'");

            // Three attempts in all, but an interrupted transfer that made progress gives its
            // attempt back (see the retry loop).
            this.state = new WcfDownloadState
            {
                Url = url,
                Destination = destination,
                Retries = 3
            };

            // Sets the start time and exception queue only when the state does not already carry
            // them; the start time feeds every duration in the logs.
            this.state.DownloadStarted = this.state.DownloadStarted == default(DateTime) ? UtcNow : this.state.DownloadStarted;
            this.state.Exceptions = this.state.Exceptions ?? new ConcurrentQueue<System.Exception>();

            // With no synchronization context on the default scheduler, Task.Yield hands control
            // back to the caller and the rest runs on the thread pool. Otherwise Task.Run moves
            // the transfer off the caller's context or custom scheduler.
            if (SynchronizationContext.Current == null && TaskScheduler.Current == TaskScheduler.Default)
            {
                // yield current Task/Thread from being utilized while 
                // long running file transfer is in progress
                await Task.Yield();

                return await this.DownloadFileWithRetry(this.state).ConfigureAwait(false);
            }
            else
            {
                return await Task.Run(() => this.DownloadFileWithRetry(this.state)).ConfigureAwait(false);
            }
        }

        public Task<ProgressStatus> DownloadFile(DownloaderArguments arguments)
        {
            // Complete runs whether the download succeeded, failed or was cancelled. Unwrap
            // flattens the task that Complete returns, so the caller awaits that task's result.
            return this.DownloadFile(arguments.Url, arguments.Destination).ContinueWith(arguments.Complete).Unwrap();
        }

        /// <summary>
        /// Cooperative: the flag takes effect only at the next check in TryDownloadFile or
        /// HandleDownloadCancel. Before any download has started this does nothing.
        /// </summary>
        public void Cancel()
        {
            if (this.state != null)
            {
                this.state.Cancel = true;
            }
        }

        /// <summary>
        /// Disposing only requests cancellation; it neither waits for the transfer nor releases the
        /// proxy.
        /// </summary>
        public void Dispose()
        {
            this.Cancel();
        }

        /// <summary>
        /// FileMode.Create truncates any existing file. The one stream is shared by every attempt,
        /// so a resumed attempt keeps writing at the position where the previous one stopped.
        /// </summary>
        private async Task<ProgressStatus> DownloadFileWithRetry(WcfDownloadState downloadState)
        {
            using (var destination = this.file.Open(downloadState.Destination, FileMode.Create))
            {
                while (downloadState.Retries > 0)
                {
                    // Reset per attempt so the exception filters below can tell whether this
                    // attempt transferred any bytes.
                    downloadState.LastRetryBytes = 0;
                    try
                    {
                        return await this.TryDownloadFile(downloadState, destination.StreamInstance);
                    }
                    catch (DownloadCancelledException e)
                    {
                        downloadState.Retries = 0;
                        logger.Debug("Download cancelled: " + e.Message + ".");
                        return ProgressStatus.Aborted;
                    }
                    catch (System.ServiceModel.CommunicationObjectAbortedException) when (downloadState.LastRetryBytes > 0)
                    {
                        var inDownload = UtcNow - downloadState.DownloadStarted;
                        logger.DebugFormat("Wcf download cut off after {0} of {3} bytes, time spent: {1}; {2} retries remain", downloadState.TotalBytesRead, inDownload, downloadState.Retries, downloadState.ContentLength);
                        downloadState.Retries++;
                    }
                    catch (System.ServiceModel.ActionNotSupportedException x) when (!downloadState.UseLegacyMethod && downloadState.TotalBytesRead == 0)
                    {
                        logger.DebugFormat("Wcf download failed for file: '{0}', error {1}: {2}", downloadState.Destination, x.GetType().FullName, x.Message);
                        downloadState.UseLegacyMethod = true;
                    }
                    catch (Exception e) when (
                        downloadState.ContentLength > 0 && downloadState.TotalBytesRead == downloadState.ContentLength
                        && downloadState.DestinationLength == downloadState.ContentLength)
                    {
                        downloadState.Exceptions.Enqueue(e);
                        var duration = UtcNow - downloadState.DownloadStarted;
                        logger.DebugFormat("Wcf download finished for file: '{0}', duration: {1}, error {2}: {3}", downloadState.Destination,
                                           duration, e.GetType().FullName, e.Message);
                        return ProgressStatus.Succeeded;
                    }
                    catch (Exception e)
                    {
                        if (downloadState.TotalBytesRead > 0)
                        {
                            var inDownload = UtcNow - downloadState.DownloadStarted;
                            logger.DebugFormat("Wcf download failed, downloaded bytes: {0} of {2}, time spent: {1}", downloadState.TotalBytesRead
                                                , inDownload, downloadState.ContentLength);
                        }

                        downloadState.Exceptions.Enqueue(e);
                        logger.Debug($"Retry, attempts remaining: {downloadState.Retries}.");
                    }

                    // The delay also runs after the last failed attempt, before the loop exits.
                    await Task.Delay(TimeSpan.FromSeconds(options.DownloadAutoRetryDelayInSeconds));
                    downloadState.Retries--;
                }
            }

            logger.Info("Giving up with download for file: '" + downloadState.Destination + "'");
            foreach (var e in downloadState.Exceptions)
            {
                logger.Info($"Aggregated exception: {e}");
            }

            // Only an exception whose message matches one of these two texts exactly is rethrown,
            // and the first match in queue order wins. Otherwise the caller gets Failed and the
            // details are only in the log.
            Exception exceptionToThrow = downloadState.Exceptions.FirstOrDefault(ex => "the failure during package file location".Equals(ex.Message) ||
                    "Installation files for ValteMex Platform are not available locally. Connect to the Internet to download the files automatically or use the offline installer.".Equals(ex.Message));
            if (exceptionToThrow != null)
            {
                throw exceptionToThrow;
            }

            return ProgressStatus.Failed;
        }

        private async Task<ProgressStatus> TryDownloadFile(WcfDownloadState downloadState, Stream destination)
        {
            // Checked before any service call, so a cancel requested between retries ends the
            // download without contacting the service.
            if (downloadState.Cancel)
            {
                downloadState.Retries = 0;
                logger.Info("Download was cancelled by user.");
                return ProgressStatus.Aborted;
            }

            var filename = path.GetFileName(downloadState.Destination);
            try
            {
                // While OldNameFormat is null the requested name is used as is. Once it is set,
                // every later attempt goes straight to the substitute name.
                if (downloadState.OldNameFormat == null)
                {
                    try
                    {
                        await this.FetchFile(filename, destination, downloadState);
                    }
                    catch (Exception e) when (downloadState.ContentLength == 0
                                            && (@"the failure during package file location".Equals(e.Message)
                                                || @"Failed to locate package file.".Equals(e.Message)))
                    {
                        // The license-based transform is tried first. Only if it leaves the name
                        // unchanged is the old-format name used, and it is fetched right away in
                        // the same attempt.
                        var newFileName = this.installerPathsProvider.TransformIfProductTransformedAfterLicenseApplied(filename);
                        if (newFileName == filename)
                        {
                            newFileName = this.installerPathsProvider.GetOldFormatFileName(filename);
                            logger.Debug("Trying to download file with old name format. FileName: " + newFileName);
                        }

                        downloadState.OldNameFormat = newFileName;
                    }
                }

                if (downloadState.OldNameFormat != null)
                {
                    await this.FetchFile(downloadState.OldNameFormat, destination, downloadState);
                }
            }
            finally
            {
                // Recorded even when the fetch throws, so the success filter in
                // DownloadFileWithRetry can compare it with ContentLength.
                downloadState.DestinationLength = destination.Length;
            }

            var duration = UtcNow - downloadState.DownloadStarted;
            logger.Debug($"Wcf download finished for file: '{downloadState.Destination}', duration: {duration}");
            return ProgressStatus.Succeeded;
        }

        private async Task FetchFile(string filename, Stream destination, WcfDownloadState downloadState)
        {
            using (var proxy = installerFileTransferServiceProxyFactory.Invoke())
            {
                // A missing file throws InvalidOperationException, which the generic handler in
                // DownloadFileWithRetry retries.
                PackageFileInfo fileInfo = proxy.GetPackageFileInfo(filename);
                if (!fileInfo.Exists)
                {
                    throw new InvalidOperationException("The package file is missing '" + filename + "'.");
                }

                // On the first fetch, or when the server length changes, the counters are reset
                // and the transfer restarts at offset 0. With an equal length, TotalBytesRead is
                // kept so the stream request below resumes.
                if (fileInfo.Length != downloadState.ContentLength)
                {
                    logger.DebugFormat("Length of '{0}' is {1} bytes.", filename, fileInfo.Length);
                    downloadState.ContentLength = fileInfo.Length;
                    downloadState.TotalBytesRead = 0;
                    downloadState.LastRetryBytes = 0;
                }

                // Legacy mode is synchronous and returns straight away, so none of the
                // overlapped-write handling below applies to it.
                if (downloadState.UseLegacyMethod)
                {
                    GetPackageFileLegacy(proxy, filename, destination, downloadState);
                    return;
                }

                // The server stream starts at TotalBytesRead, which is how a retry skips bytes it
                // already has.
                using (Stream sourceStream = proxy.GetPackageFileFrom(filename, downloadState.TotalBytesRead))
                {
                    long writerCount = 1L;
                    // Pending writes keyed by sequence number. EndWriteBuffer removes an entry
                    // only when its write succeeds, so the finally block awaits those still
                    // pending or faulted.
                    ConcurrentDictionary<long, Task> writers = new ConcurrentDictionary<long, Task>();
                    try
                    {
                        while (true)
                        {
                            // The buffer belongs to this iteration until a write is queued. After
                            // that EndWriteBuffer returns it to the pool, so the catch below must
                            // not.
                            bool doReturnToPool = true;
                            byte[] buffer = ArrayPool<byte>.Shared.Rent(this.downloadBufferSize);
                            try
                            {
                                // Read may return fewer bytes than requested, and only bytesRead
                                // bytes are written.
                                int bytesRead = sourceStream.Read(buffer, 0, this.downloadBufferSize);
                                if (bytesRead > 0)
                                {
                                    doReturnToPool = false;
                                    WcfWriteState writeState = new WcfWriteState()
                                    {
                                        Downloader = this,
                                        Buffer = buffer,
                                        Destination = destination,
                                        Writers = writers,
                                        WriterNumber = writerCount,
                                        DestinationName = filename
                                    };

                                    // Writes are issued in read order on the same stream, and each
                                    // keeps its rented buffer until its callback runs.
                                    writers[writerCount++] = Task.Factory.FromAsync(destination.BeginWrite, EndWriteBuffer,
                                                              buffer, 0, bytesRead, writeState);

                                    downloadState.LastRetryBytes += bytesRead;
                                }

                                // The total is updated inside the event arguments. A zero-byte
                                // read still raises one last event with the unchanged total before
                                // the loop ends.
                                ProgressChanged(null, new ProgressChangedEventArgs(
                                    downloadState.Progress, downloadState.ContentLength,
                                    downloadState.TotalBytesRead += bytesRead));

                                if (bytesRead <= 0)
                                {
                                    break;
                                }

                                // Runs after each non-empty chunk. An exception here unwinds
                                // through the finally block, which waits for queued writes first.
                                this.HandleDownloadCancel(downloadState);
                            }
                            catch when (doReturnToPool)
                            {
                                ArrayPool<byte>.Shared.Return(buffer);
                                throw;
                            }
                        }
                    }
                    finally
                    {
                        // Pending writes are awaited before the source and proxy are disposed,
                        // even when the loop throws. Write errors are logged in EndWriteBuffer and
                        // fault these tasks.
                        var tasks = writers.Values;
                        if (tasks.Count > 0)
                        {
                            await Task.WhenAll(tasks);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A user cancel throws DownloadCancelledException, which the retry loop turns into
        /// Aborted. The byte limit throws ApplicationException, which goes through the ordinary
        /// retry path.
        /// </summary>
        private void HandleDownloadCancel(WcfDownloadState downloadState)
        {
            if (downloadState.Cancel)
            {
                throw new DownloadCancelledException("Download was cancelled by user.");
            }
            if (this.downloaderFailAfterBytes > 0 && downloadState.TotalBytesRead >= this.downloaderFailAfterBytes)
            {
                throw new ApplicationException($"WcfDownloaderFailAfterBytes={this.downloaderFailAfterBytes}");
            }
        }

        /// <summary>
        /// Static completion callback for Task.Factory.FromAsync; it reaches the logger and
        /// dictionary through the write state. The buffer goes back to the pool whether or not
        /// EndWrite throws, and rethrowing faults the task that the finally block in FetchFile
        /// awaits.
        /// </summary>
        private static void EndWriteBuffer(IAsyncResult result)
        {
            WcfWriteState writeState = (WcfWriteState)result.AsyncState;
            try
            {
                writeState.Destination.EndWrite(result);

                writeState.Writers.TryRemove(writeState.WriterNumber, out _);
            }
            catch (Exception x)
            {
                writeState.Downloader.logger.ErrorFormat("Destionation Write ({0}) {1}", writeState.DestinationName, x);
                throw;
            }
            finally
            {
                ArrayPool<byte>.Shared.Return(writeState.Buffer);
            }
        }

        /// <summary>
        /// Example: ContentLength 100000 with a 65536 buffer requests 65536 bytes at offset 0, then
        /// up to 65536 at offset 65536. The server returns 34464, the total reaches 100000 and the
        /// loop stops. An empty chunk ends it early.
        /// </summary>
        private void GetPackageFileLegacy(IFileTransferServiceProxy proxy, string filename, Stream destination, WcfDownloadState downloadState)
        {
            while (downloadState.TotalBytesRead < downloadState.ContentLength)
            {
                byte[] buffer = proxy.GetPackageFileChunk(filename, downloadState.TotalBytesRead, this.downloadBufferSize);
                int bytesRead = buffer.Length;
                if (bytesRead > 0)
                {
                    // Writes here are synchronous, so no pooled buffers or pending-write tracking
                    // are needed.
                    destination.Write(buffer, 0, bytesRead);

                    downloadState.LastRetryBytes += bytesRead;
                }

                ProgressChanged(null,
                    new ProgressChangedEventArgs(downloadState.Progress, downloadState.ContentLength,
                                                 downloadState.TotalBytesRead += bytesRead));

                if (bytesRead == 0 || downloadState.TotalBytesRead == downloadState.ContentLength)
                {
                    break;
                }

                this.HandleDownloadCancel(downloadState);
            }
        }

        /// <summary>
        /// Everything the static EndWriteBuffer callback needs for one queued write, passed as the
        /// async state.
        /// </summary>
        private sealed class WcfWriteState
        {
            public byte[] Buffer;
            public Stream Destination;
            public string DestinationName;
            public WcfDownloader Downloader;
            public ConcurrentDictionary<long, Task> Writers;
            public long WriterNumber;
        }
    }
}
