/*
 * Treats a batch of download tasks as one request. Start launches the tasks that are still Stopped
 * and keeps the tasks they return. WaitForCompletion blocks on those tasks, then folds the
 * per-task statuses into one status and collects the distinct final file paths. Progress is
 * recomputed on every read from the live task values, and Cancel and Dispose go to every task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.Downloader
{
	public class DownloadRequest : IDownloadRequest, IDisposable
	{
		private readonly IDownloadTask[] downloadTasks;
		/// <summary>
		/// Holds the tasks returned by the most recent Start and is empty until then, so
		/// WaitForCompletion called before Start returns at once.
		/// </summary>
		private Task[] tasks;
		private readonly ILogger logger;

        public IDownloadTask[] DownloadTasks => downloadTasks;

		public DownloadRequest(IDownloadTask[] downloadTasks, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(downloadTasks, nameof(downloadTasks));
			Require.NotNull(loggerFactory, nameof(loggerFactory));

			this.downloadTasks = downloadTasks;
			logger = loggerFactory(GetType());
			tasks = Enumerable.Empty<Task>().ToArrayIfNeeded();
		}

		public Progress DownloadProgress => GetDownloadProgress();

		public void Start()
		{
			var allStoppedTasks = GetAllStoppedTasks();
			// Replaces the stored tasks rather than adding to them, so a second Start launches
			// only tasks that are still Stopped, and WaitForCompletion then waits only on those.
			tasks = allStoppedTasks.Select(downloadTask => downloadTask.Start()).ToArray();
		}

		public void Cancel()
		{
			foreach (var source in downloadTasks)
				source.Cancel();
		}

		public DownloadResult WaitForCompletion()
		{
			Task.WaitAll(tasks);
			logger.Debug("WaitForCompletion, " + DownloadProgress.Status);
			return new DownloadResult
			{
				Status = ComputeDownloadStatus(),
				InstallerLocations = GetInstallerLocations()
			};
		}

		public void Dispose()
		{
			foreach (var downloadTask in downloadTasks)
				downloadTask.Dispose();
		}

		private Progress GetDownloadProgress()
		{
			var status = ComputeDownloadStatus();
			var downloadedSize = downloadTasks.Sum(x => x.DownloadedSize);
			var totalSize = downloadTasks.Sum(x => x.TotalSize);
			var result = new Progress
			{
				Status = status,
				DownloadedSize = downloadedSize
			};
			// Percent keeps its default when no task has reported a total size. Otherwise, for
			// example, 50 of 200 bytes gives (50*100)/200 = 25, with the multiplication done in
			// long before the integer division.
			if (totalSize != 0)
				result.Percent = (int) ((downloadedSize * 100) / totalSize);
			return result;
		}

		private ProgressStatus ComputeDownloadStatus()
		{
			var counters = CreateEmptyCounters();

			foreach (IDownloadTask downloadTask in downloadTasks)
			{
				counters[downloadTask.DownloadStatus]++;
			}

			return GetDownloadStatusFromCounters(counters);
		}

		private static Dictionary<ProgressStatus, int> CreateEmptyCounters()
		{
			return new Dictionary<ProgressStatus, int>
			{
				{ProgressStatus.Aborted, 0},
				{ProgressStatus.Running, 0},
				{ProgressStatus.Failed, 0},
				{ProgressStatus.Stopped, 0},
				{ProgressStatus.Succeeded, 0},
				{ProgressStatus.Invalid, 0}
			};
		}

		/// <summary>
		/// The checks run in this order: all Stopped, all Succeeded, any Invalid, any Aborted, any
		/// Failed, and otherwise Running. With three tasks where two Succeeded and one is Stopped,
		/// the result is Running. With no tasks, the Stopped count of 0 equals a Length of 0, so
		/// the result is Stopped.
		/// </summary>
		private ProgressStatus GetDownloadStatusFromCounters(IReadOnlyDictionary<ProgressStatus, int> counters)
		{
			if (counters[ProgressStatus.Stopped] == downloadTasks.Length)
				return ProgressStatus.Stopped;

			if (counters[ProgressStatus.Succeeded] == downloadTasks.Length)
				return ProgressStatus.Succeeded;

			if (counters[ProgressStatus.Invalid] > 0)
				return ProgressStatus.Invalid;

			if (counters[ProgressStatus.Aborted] > 0)
				return ProgressStatus.Aborted;

			if (counters[ProgressStatus.Failed] > 0)
				return ProgressStatus.Failed;

			return ProgressStatus.Running;
		}

		private IEnumerable<string> GetInstallerLocations()
		{
			return downloadTasks.Select(x => x.FinalDestination).Distinct();
		}

		private IDownloadTask[] GetAllStoppedTasks()
		{
			return downloadTasks.Where(x => x.DownloadStatus == ProgressStatus.Stopped).ToArray();
		}
	}
}
