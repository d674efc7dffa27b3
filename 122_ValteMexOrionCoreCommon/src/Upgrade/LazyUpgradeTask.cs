using System.Threading;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.Upgrade
{
	/// <summary>
	/// Single shared instance; mainLock makes sure only one executor is created and started at a
	/// time.
	/// </summary>
	public class LazyUpgradeTask
	{
		private static readonly Log log = new Log();

		private static LazyUpgradeTask instance = new LazyUpgradeTask();
		private LazyUpgradeExecutor Executor;
		private readonly object mainLock = new object();

		private LazyUpgradeTask()
		{ }

		public static LazyUpgradeTask Instance => instance;

		public void TryRunLazyUpgrade()
		{
			lock (mainLock)
			{

				if (this.Executor == null)
				{
					this.Executor = new LazyUpgradeExecutor();
				}
				else
				{
					// An executor that has not reported start, or has not finished, is left alone.
					if (!this.Executor.AlreadyStarted)
					{
						// LazyUpgrade is in running, nothing to do
						return;
					}
					if (!this.Executor.AlreadyFinished)
					{
						// LazyUpgrade is in running, nothing to do
						return;
					}

					// update is finished - probably we need to set again Executor to NULL
					// this is needed for case that the idea is to try again
					if (this.Executor.ErrorOccured)
					{
						log.Error("Lazy upgrade was finished with errors. It will be executed again later.");
						this.Executor = null;
					}

					return;
				}

				// Start in Threadpool - it should start only once
				ThreadPool.QueueUserWorkItem(this.Executor.FinishLazyUpgrade);

				// wait until lazy upgrade is started
				var retryMax = 20;
				while (!this.Executor.AlreadyStarted)
				{
					retryMax--;
					Thread.Sleep(1000);

					if (retryMax <= 0)
					{
						log.Error("Cannot start thread for lazy upgrade.");
						// notify executor to stop
						this.Executor.Stop();
						this.Executor = null;
						return;
					}
				}
			}
		}
	}
}
