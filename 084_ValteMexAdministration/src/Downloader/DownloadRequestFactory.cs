/*
 * Turns a list of download resources into a download request. Every resource is validated first,
 * and a single bad one yields a request whose status is Invalid. Otherwise the task factory turns
 * each resource into a task, and the injected request factory wraps those tasks. Download options
 * live in a field, so options passed to one call stay in effect for later calls that pass none.
 */
using System;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.IO;

namespace ValteMex.Administration.Downloader
{
	public class DownloadRequestFactory : IDownloadRequestFactory
	{
		private readonly IDownloadTaskFactory downloadTasksFactory;
		private readonly Func<IDownloadTask[], IDownloadRequest> requestFactory;
		private readonly ILogger logger;
		/// <summary>
		/// Starts with no forced download and no custom location, and is replaced, not merged, by
		/// each call that supplies options.
		/// </summary>
		private DownloadOptions options;

		public DownloadRequestFactory(Func<IDownloadTask[], IDownloadRequest> requestFactory, IDownloadTaskFactory downloadTasksFactory, IFile file, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(requestFactory, nameof(requestFactory));
			Require.NotNull(downloadTasksFactory, nameof(downloadTasksFactory));
			Require.NotNull(file, nameof(file));
			Require.NotNull(loggerFactory, nameof(loggerFactory));

			this.requestFactory = requestFactory;
			this.downloadTasksFactory = downloadTasksFactory;
			logger = loggerFactory(GetType());

			options = DefaultOptions();
		}

		public IDownloadRequest BuildDownloadRequest(DownloadOptions downloadOptions, params DownloadResource[] files)
		{
			Require.NotNull(downloadOptions);
			options = downloadOptions;
			return BuildDownloadRequest(files);
        }

		public IDownloadRequest BuildDownloadRequest(params DownloadResource[] files)
		{
			Require.NotEmpty(files, nameof(files));
			if (IsAnyUrlInvalid(files))
				return new InvalidDownloadRequest("At least one URL provided for building download request is invalid");

			var downloadTasks = files
				.Select(CreateDownloadTask)
				.Where(x => x != null)
				.ToArray();
			return requestFactory(downloadTasks);
		}

		private static DownloadOptions DefaultOptions()
		{
			return new DownloadOptions
			{
				ForceDownload = false,
				CustomInstallerLocation = string.Empty
            };
		}

		private bool IsAnyUrlInvalid(DownloadResource[] urls)
		{
			// Any stops at the first invalid resource, so only that resource's reason is logged.
			return urls
				.Where(x => !IsValidRequest(x))
				.Any();
		}

		private bool IsValidRequest(DownloadResource file)
		{
			if (file == null)
			{
				logger.Error("Invalid object reference for download request");
				return false;
			}

			if (file.Uri == null)
			{
				logger.Error("Invalid file URI for download request");
				return false;
			}

			if (file.Checksum == null)
			{
				logger.Error($"Invalid file checksum for file {file.Uri}");
				return false;
			}

			return true;
		}

		private IDownloadTask CreateDownloadTask(DownloadResource fileDownloadRequest)
		{
			return downloadTasksFactory.CreateTask(fileDownloadRequest, options);
		}

		/// <summary>
		/// Returned when validation fails. Start and Cancel do nothing, and WaitForCompletion
		/// reports Invalid with no installer locations, so callers can drive it like any other
		/// request.
		/// </summary>
		private class InvalidDownloadRequest : IDownloadRequest, IDisposable
		{
            public InvalidDownloadRequest(string reason)
            {
                DownloadProgress = new Progress
                {
                    Status = ProgressStatus.Invalid,
                    Percent = 0,
                    Message = reason
                };
            }

			public Progress DownloadProgress { get; private set; }

			public void Start()
			{
			}

			public void Cancel()
			{
			}

			public DownloadResult WaitForCompletion()
			{
				return new DownloadResult
				{
					Status = DownloadProgress.Status
				};
			}

			public void Dispose()
			{
			}
		}
	}
}
