// Stands in for Amib.Threading (SmartThreadPool), which no registry serves: a pool that runs queued
// work items on the CLR thread pool and lets the caller wait for them. Only the members that
// 122 (LazyUpgradeExecutor, SmartThreadPoolExtensions) calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Amib.Threading
{
	/// <summary>
	/// The outcome of one queued work item.
	/// </summary>
	public interface IWorkItemResult
	{
		bool IsCompleted { get; }

		/// <summary>
		/// The exception the work item threw, or null.
		/// </summary>
		Exception Exception { get; }

		/// <summary>
		/// Waits for the work item; false when it did not finish within the time.
		/// </summary>
		bool Wait(int millisecondsTimeout);
	}

	/// <summary>
	/// A queue of work items that can be suspended: a suspended group starts no new item but lets
	/// the running ones finish.
	/// </summary>
	public interface IWorkItemsGroup
	{
		IWorkItemResult QueueWorkItem(Action action);

		/// <summary>
		/// Resumes a suspended group: the items queued meanwhile are started.
		/// </summary>
		void Start();
	}

	public class SmartThreadPool : IWorkItemsGroup, IDisposable
	{
		private readonly object sync = new object();
		private readonly Queue<WorkItem> pending = new Queue<WorkItem>();

		// Read by the scheduling below; SmartThreadPoolExtensions.Suspend sets it by name.
		private bool _isSuspended;
		private bool disposed;

		public IWorkItemResult QueueWorkItem(Action action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			var item = new WorkItem(action);
			lock (sync)
			{
				if (disposed)
					throw new ObjectDisposedException(GetType().Name);

				pending.Enqueue(item);
			}
			Dispatch();
			return item;
		}

		public void Start()
		{
			lock (sync)
			{
				_isSuspended = false;
			}
			Dispatch();
		}

		/// <summary>
		/// True when every work item finished within the time. exitContext is kept for the
		/// callers' signature and has no effect here.
		/// </summary>
		public static bool WaitAll(IWorkItemResult[] workItemResults, int millisecondsTimeout, bool exitContext)
		{
			if (workItemResults == null)
				throw new ArgumentNullException(nameof(workItemResults));

			var clock = Stopwatch.StartNew();
			foreach (var result in workItemResults)
			{
				int remaining = millisecondsTimeout == Timeout.Infinite
					? Timeout.Infinite
					: Math.Max(0, millisecondsTimeout - (int)clock.ElapsedMilliseconds);
				if (!result.Wait(remaining))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Items not yet started are dropped; running items finish on their own.
		/// </summary>
		public void Dispose()
		{
			lock (sync)
			{
				disposed = true;
				pending.Clear();
			}
		}

		private void Dispatch()
		{
			while (true)
			{
				WorkItem item;
				lock (sync)
				{
					if (_isSuspended || disposed || pending.Count == 0)
						return;

					item = pending.Dequeue();
				}
				ThreadPool.QueueUserWorkItem(_ => item.Run());
			}
		}

		private sealed class WorkItem : IWorkItemResult
		{
			private readonly Action action;
			private readonly ManualResetEvent done = new ManualResetEvent(false);

			public WorkItem(Action action)
			{
				this.action = action;
			}

			public bool IsCompleted { get; private set; }

			public Exception Exception { get; private set; }

			public bool Wait(int millisecondsTimeout)
			{
				return done.WaitOne(millisecondsTimeout);
			}

			public void Run()
			{
				try
				{
					action();
				}
				catch (Exception ex)
				{
					Exception = ex;
				}
				finally
				{
					IsCompleted = true;
					done.Set();
				}
			}
		}
	}
}
