/*
 * Decides how each download resource is obtained. Unless a download is forced, a resource whose
 * source is Local becomes a SkippingDownloadTask that only verifies the file already at its final
 * destination. Every other resource becomes a DownloadTask wrapped in a CachedDownloadTask. The
 * final destination is the custom path when the options give one and the local installers path
 * otherwise, and the downloader control fetched once in the constructor is shared by every
 * DownloadTask created.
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
	public class DownloadTaskFactory : IDownloadTaskFactory
	{
		private readonly IDownloaderFactory downloaderFactory;
		private readonly IChecksumVerifier checksumVerifier;
		private readonly IDirectory directory;
		/// <summary>
		/// Kept so that each created task can build its own logger.
		/// </summary>
		private readonly Func<Type, ILogger> loggerFactory;
		private readonly IFile file;
		private readonly IInstallerPathsProvider installerPathsProvider;
		private readonly IDownloaderControl downloaderControl;
		private readonly ILogger log;

		public DownloadTaskFactory(
			IDownloaderFactory downloaderFactory,
			IChecksumVerifier checksumVerifier,
			IDirectory directory,
			IFile file,
			IInstallerPathsProvider installerPathsProvider,
			IDownloaderControlSource downloaderControlSource,
			Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(downloaderFactory);
			Require.NotNull(checksumVerifier);
			Require.NotNull(loggerFactory);
			Require.NotNull(directory);
			Require.NotNull(file);
			Require.NotNull(installerPathsProvider);
			Require.NotNull(downloaderControlSource);

			log = loggerFactory(GetType());

			this.downloaderFactory = downloaderFactory;
			this.checksumVerifier = checksumVerifier;
			this.directory = directory;
			this.file = file;
			this.installerPathsProvider = installerPathsProvider;
			this.loggerFactory = loggerFactory;
			downloaderControl = downloaderControlSource.GetControl();
		}

		public IDownloadTask CreateTask(DownloadResource downloadResource, DownloadOptions downloadOptions)
		{
			Require.NotNull(downloadResource, nameof(downloadResource));
			Require.NotNull(downloadOptions, nameof(downloadOptions));

			// Local resources are skipped only without ForceDownload, so a forced download always
			// takes the downloading path.
			if (!downloadOptions.ForceDownload && downloadResource.InstallerSource == InstallerSource.Local)
			{
				return CreateLazyDownloadTask(downloadResource, downloadOptions);
			}

			if (downloadOptions.ForceDownload)
			{
				log.Debug("Forcing download of " + downloadResource.Uri.AbsolutePath);
			}
			return CreateCachedDownloaderTask(downloadResource, downloadOptions);
		}

		private IDownloadTask CreateLazyDownloadTask(DownloadResource downloadResource, DownloadOptions downloadOptions)
		{
			var finalDestination = GetFinalDestination(downloadResource, downloadOptions);
			return new SkippingDownloadTask(finalDestination, downloadResource.Checksum, checksumVerifier, loggerFactory);
		}

		private IDownloadTask CreateDownloadTask(Uri source, DownloadResource downloadResource, DownloadOptions downloadOptions)
		{
			Require.NotNull(source);

			// The file is downloaded to a separate installers download path, and the task moves it
			// to finalDestination only after a successful download.
			var downloadLocation = installerPathsProvider.TransformToDownloadInstallersPath(downloadResource);
			var finalDestination = GetFinalDestination(downloadResource, downloadOptions);
			return new DownloadTask(source, downloadLocation, finalDestination, downloadResource.Checksum, downloaderFactory, directory, checksumVerifier, file, downloaderControl, loggerFactory);
		}

		private IDownloadTask CreateCachedDownloaderTask(DownloadResource downloadResource, DownloadOptions downloadOptions)
		{
			var innerTask = CreateDownloadTask(downloadResource.Uri, downloadResource, downloadOptions);
			return new CachedDownloadTask(downloadResource, downloadOptions, innerTask.FinalDestination, innerTask, checksumVerifier, file, loggerFactory);
		}

		private string GetFinalDestination(DownloadResource resource, DownloadOptions downloadOptions)
		{
			// A location made only of whitespace counts as absent, so such options fall back to
			// the local installers path.
			if (!string.IsNullOrWhiteSpace(downloadOptions.CustomInstallerLocation))
			{
				return installerPathsProvider.TransformToCustomInstallersPath(resource, downloadOptions.CustomInstallerLocation);
			}

			return installerPathsProvider.TransformToLocalInstallersPath(resource);
		}

		/// <summary>
		/// Stands for a file that is already in place. It reports Succeeded from construction, has
		/// no URL or download location, and its Start only checks the checksum of the final file.
		/// </summary>
		public class SkippingDownloadTask : IDownloadTask, IDisposable
		{
			private const int FileSizeForProgressReportWhenFileAlreadyExists = 1;
			private readonly ILogger logger;
			private readonly string checksum;
			private readonly IChecksumVerifier verifier;

			public SkippingDownloadTask(string finalDestination, string checksum, IChecksumVerifier verifier,  Func<Type, ILogger> loggerFactory)
			{
				Url = null;
				this.checksum = checksum ?? throw new ArgumentNullException(nameof(checksum));
				this.verifier = verifier ?? throw new ArgumentNullException(nameof(verifier));
				FinalDestination = finalDestination;
				logger = loggerFactory(GetType());
			}

			public Uri Url { get; }

			public string FinalDestination { get; }

			public string DownloadLocation { get; }

			public ProgressStatus DownloadStatus { get; } = ProgressStatus.Succeeded;

			/// <summary>
			/// Reporting one byte downloaded out of one lets this file count as complete in summed
			/// progress. Next to a download at 50 of 100 bytes, the request shows 51 of 101, which
			/// is 50 percent.
			/// </summary>
			public long DownloadedSize { get; } = FileSizeForProgressReportWhenFileAlreadyExists;

			public long TotalSize { get; } = FileSizeForProgressReportWhenFileAlreadyExists;

			public Task Start()
			{
				logger.Info($@"Skipping file downloading. File has been already downloaded into '{FinalDestination}'.");

				var result = verifier.VerifyChecksum(FinalDestination, checksum);
				// A wrong or unreadable checksum is thrown from Start itself rather than returned
				// as a faulted task, while a match returns an already completed task.
				if (result.Status != ChecksumVerificationStatus.CorrectChecksum)
				{
					throw new InvalidChecksumException($@"""{FinalDestination}"": {result.Status}");
				}

				return Task.FromResult(0);
			}

			public void Cancel()
			{
			}

			public void Dispose()
			{
			}
		}
	}
}
