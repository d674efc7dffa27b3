/*
 * Downloads one file to a temporary location, checks its checksum and moves it to its final
 * destination, keeping a status and byte counts that the owning request reads. Start moves a task
 * from Stopped to Running, and the downloader it creates then pushes progress through
 * ReportProgress. When the download ends, DownloadFinished maps the outcome to Failed, Aborted or
 * the downloader's own status and deletes the temporary file on every unsuccessful path. Only a
 * successful move sets Succeeded, and Cancel stops the downloader and waits for that outcome
 * before marking the task Aborted.
 */
using System;
using System.Threading.Tasks;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Downloader.Exceptions;
using SystemInterface.IO;

namespace ValteMex.Administration.Downloader
{
	public class DownloadTask : IDownloadTask, IDisposable
	{
		private readonly IDownloaderFactory downloaderFactory;
		private readonly IDirectory directory;
		private readonly IFile file;
		private readonly IChecksumVerifier checksumVerifier;
		private readonly IDownloaderControl downloaderControl;
		private readonly string checksum;
		private readonly ILogger logger;
		private IDownloader downloader;
		/// <summary>
		/// Holds the task from InnerStart, so Cancel can block until the download and its clean-up
		/// have finished.
		/// </summary>
		private Task task;

		public Uri Url { get; private set; }

		public string DownloadLocation { get; private set; }

		public string FinalDestination { get; private set; }

		public int Progress { get; private set; }

		public ProgressStatus DownloadStatus { get; private set; } = ProgressStatus.Stopped;

		public long DownloadedSize { get; private set; }

		public long TotalSize { get; private set; }

		public DownloadTask(
			Uri url,
			string downloadLocation,
			string finalDestination,
			string checksum,
			IDownloaderFactory downloaderFactory,
			IDirectory directory,
			IChecksumVerifier checksumVerifier,
			IFile file,
			IDownloaderControl downloaderControl,
			Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(url, nameof(url));
			Require.NotEmpty(downloadLocation, nameof(downloadLocation));
			Require.NotEmpty(finalDestination, nameof(finalDestination));
			Require.NotEmpty(checksum, nameof(checksum));
			Require.NotNull(downloaderFactory, nameof(downloaderFactory));
			Require.NotNull(directory, nameof(directory));
			Require.NotNull(checksumVerifier, nameof(checksumVerifier));
			Require.NotNull(file, nameof(file));
			Require.NotNull(downloaderControl, nameof(downloaderControl));
			Require.NotNull(loggerFactory, nameof(loggerFactory));

			Url = url;
			this.downloaderFactory = downloaderFactory;
			this.directory = directory;
			this.file = file;
			this.downloaderControl = downloaderControl;
			this.checksumVerifier = checksumVerifier;
			this.checksum = checksum;
			DownloadLocation = downloadLocation;
			FinalDestination = finalDestination;
			logger = loggerFactory(GetType());
        }

		public Task Start()
		{
			// Start sets Running before doing anything else, so a second call always throws and a
			// task can never be restarted, even when creating the downloader fails.
			if (DownloadStatus != ProgressStatus.Stopped)
			{
				throw new InvalidOperationException("DownloadTask has already been started");
			}
			DownloadStatus = ProgressStatus.Running;

			downloader = downloaderFactory.Create(downloaderControl) ?? throw new InvalidOperationException("IDownloaderFactory.Create returned null");
			downloader.ProgressChanged += ReportProgress;

			return task = InnerStart();
		}

		private async Task InnerStart()
		{
			var downloaderArguments = new DownloaderArguments(Url, DownloadLocation, DownloadVerify);
			var downloadTask = downloader.DownloadFile(downloaderArguments);

			try
			{
				await downloadTask.ConfigureAwait(false);
			}
			finally
			{
				// Runs in finally so that the status update and temporary-file clean-up happen
				// even when the download throws. For a faulted download, DownloadFinished awaits
				// it again, so the exception still reaches whoever awaits the task returned by
				// Start.
				await DownloadFinished(downloadTask);
			}
		}

		public void Cancel()
		{
			if (DownloadStatus != ProgressStatus.Running)
				return;

			if (downloader != null)
				downloader.Cancel();

			try
			{
				// Blocks until InnerStart ends, logging any exception it rethrows as a warning
				// instead of propagating it. The status is then set to Aborted whatever
				// DownloadFinished recorded.
				task?.GetAwaiter().GetResult();
            }
            catch (Exception e)
			{
				logger.WarnFormat(e.Message);
			}

            DownloadStatus = ProgressStatus.Aborted;
		}

		public void Dispose()
		{
			if (downloader != null)
			{
				// Unsubscribes before disposing, so the downloader no longer updates this task's
				// sizes.
				downloader.ProgressChanged -= ReportProgress;
				downloader.Dispose();
			}
		}

		/// <summary>
		/// Handed to the downloader together with the URL and temporary path. Cancellation becomes
		/// Aborted, and any result that is not a completed success passes through unchanged. Only a
		/// Succeeded result gets a checksum check of the temporary file, which returns the original
		/// task on a match and throws an exception specific to the verification status otherwise.
		/// </summary>
		private Task<ProgressStatus> DownloadVerify(Task<ProgressStatus> downloaderTask)
		{
            if (downloaderTask.IsCanceled)
				return Task.FromResult(ProgressStatus.Aborted);
			if (!downloaderTask.IsCompleted || downloaderTask.IsFaulted)
				return downloaderTask;

            var result = downloaderTask.GetAwaiter().GetResult();
            if (result != ProgressStatus.Succeeded)
				return Task.FromResult(result);

            var model = checksumVerifier.VerifyChecksum(DownloadLocation, checksum);
			switch (model.Status)
			{
				case ChecksumVerificationStatus.CorrectChecksum: return downloaderTask;
				case ChecksumVerificationStatus.MissingFile: throw new System.IO.FileNotFoundException(model.Message, DownloadLocation);
				case ChecksumVerificationStatus.CannotComputeChecksum: throw new CannotComputeChecksumException(model.Message);
				case ChecksumVerificationStatus.InvalidChecksum: throw new InvalidChecksumException(model.Message);
				default: throw new InvalidOperationException(model.Status.ToString());
			}
		}

		private async Task DownloadFinished(Task<ProgressStatus> downloaderTask)
		{
			// A faulted download is logged with its innermost exception, marked Failed and
			// stripped of its temporary file, and only then is the fault rethrown by awaiting the
			// task.
			if (downloaderTask.IsFaulted)
			{
				LogExceptionFromFaultedTask(downloaderTask);
				HandleUnfinishedTransfer(ProgressStatus.Failed);
				if (downloaderTask.Exception != null)
					await downloaderTask.ConfigureAwait(false);
				return;
			}

			if (downloaderTask.IsCanceled)
			{
				HandleUnfinishedTransfer(ProgressStatus.Aborted);
				return;
			}

			// Reached only when the download task completed successfully, so reading Result
			// neither blocks nor throws.
			HandleDownloadFinished(downloaderTask.Result);
		}

		private void HandleDownloadFinished(ProgressStatus downloaderResult)
		{
			if (downloaderResult != ProgressStatus.Succeeded)
			{
                logger.Warn(downloaderResult.ToString());
				HandleUnfinishedTransfer(downloaderResult);
				return;
			}

			HandleSuccededTransfer();
		}

		private void HandleUnfinishedTransfer(ProgressStatus status)
		{
			DownloadStatus = status;
			RemoveFile(DownloadLocation);
		}

		/// <summary>
		/// Deletes any file already at the destination, creates its folder if needed, then moves
		/// the temporary file there. A failure in any of these steps marks the task Failed and
		/// deletes the temporary file instead of throwing. On success, DownloadedSize is set to
		/// TotalSize so progress reads as complete.
		/// </summary>
		private void HandleSuccededTransfer()
		{
			try
			{
				DeleteDestinationFileIfExists();
				CreateInstallersDirectoryIfNotExists();
				try
				{
					logger.InfoFormat("Moving file {0} to {1}.", DownloadLocation, FinalDestination);
					file.Move(DownloadLocation, FinalDestination);
				}
				catch (Exception ex)
				{
					logger.ErrorFormat("HandleSuccededTransfer, Unable to move file from {0} to {1}, ex: {2}", DownloadLocation, FinalDestination, ex);
					throw;
				}
				DownloadedSize = TotalSize;
				DownloadStatus = ProgressStatus.Succeeded;
			}
			catch (Exception ex)
			{
				DownloadStatus = ProgressStatus.Failed;
				logger.Error($"Transfer failed Unable to move file {DownloadLocation} to {FinalDestination}.", ex);
				RemoveFile(DownloadLocation);
			}
		}

		private void CreateInstallersDirectoryIfNotExists()
		{
			var destinationFolder = System.IO.Path.GetDirectoryName(FinalDestination);
			if (!directory.Exists(destinationFolder))
			{
				logger.Debug("Creating Installers Directory");
				directory.CreateDirectory(destinationFolder);
			}
		}

		private void DeleteDestinationFileIfExists()
		{
			try
			{
				logger.DebugFormat("Removing file if exists {0}", FinalDestination);
				if (file.Exists(FinalDestination))
				{
					logger.DebugFormat("Removing existing file {0}", FinalDestination);
					file.Delete(FinalDestination);
				}
			}
			catch
			{
				// no matter because after fault the new file has to be created
			}
		}

		/// <summary>
		/// Deletion errors are only logged, so clean-up never changes the status that was already
		/// set.
		/// </summary>
		private void RemoveFile(string path)
		{
			logger.DebugFormat("Removing {0}", path);
			try
			{
				file.Delete(path);
			}
			catch (Exception e)
			{
				logger.Error("Unable to delete file " + path + ".", e);
			}
		}

		private void LogExceptionFromFaultedTask(Task<ProgressStatus> downloaderTask)
		{
			Exception exception = downloaderTask.Exception;
			// Unwraps nested AggregateExceptions down to the innermost exception, so the log shows
			// the underlying cause.
			while (exception is AggregateException aggregateException && aggregateException.InnerException != null)
			{
				exception = aggregateException.InnerException;
			}
			logger.ErrorFormat("Downloader task exited with exception: {0}", exception);
		}

		private void ReportProgress(object sender, ProgressChangedEventArgs e)
		{
			DownloadedSize = e.BytesReceived;
			Progress = e.Progress;
			TotalSize = e.TotalSize;
		}
	}
}
