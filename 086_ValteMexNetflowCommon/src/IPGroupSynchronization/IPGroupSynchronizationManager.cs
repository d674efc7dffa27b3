/*
 * Turns synchronization requests into calls on the injected IPAM synchronizer: an import of one
 * external group, an immediate run over an empty ID list, or a delayed run started in the
 * background. The delayed form schedules the run and returns at once. Failures of the run itself
 * are handled in a continuation, not by the caller.
 */
namespace ValteMex.Netflow.Common.IPGroupSynchronization
{
	using System;
	using System.Linq;
	using System.Threading.Tasks;

	using ValteMex.Logging;
	using ValteMex.Netflow.Common.IPGroupSynchronization.ExternalSynchronizers;
	using ValteMex.Netflow.Common.IPGroupSynchronization.Exceptions;

	public class IPGroupSynchronizationManager : IIPGroupSynchronizationManager
	{
		private static readonly Log Log = new Log();

		private readonly IIpamGroupsSynchronizer synchronizer;

		public IPGroupSynchronizationManager(IIpamGroupsSynchronizer synchronizer)
		{
			this.synchronizer = synchronizer ?? throw new ArgumentNullException("synchronizer");
		}

		/// <summary>
		/// <see cref="IIPGroupSynchronizationManager.ImportIPGroupWithRanges"/>
		/// </summary>
		public void ImportIPGroupWithRanges(int externalGroupId)
		{
			this.synchronizer.SynchronizeNew(externalGroupId);
		}

		/// <summary>
		/// <see cref="IIPGroupSynchronizationManager.SynchronizeIpGroups"/>
		/// </summary>
		public void SynchronizeIpGroups()
		{
			this.synchronizer.Synchronize(Array.Empty<int>());
		}

		/// <summary>
		/// <see cref="IIPGroupSynchronizationManager.SynchronizeIpGroups"/>
		/// </summary>
		public void SynchronizeIpGroups(TimeSpan delay)
		{
			// A zero delay turns the start-up run off entirely; it does not run immediately.
			if (delay == TimeSpan.Zero)
			{
				Log.Info($"Delay for IP Group Synchronization is set to zero ({delay}). Automatic run of IP Groups Synchronization after service start is disabled.");
				return;
			}

			try
			{
				// The second continuation fires only if synchronization faulted. Its exception is
				// an AggregateException, so the inner exceptions are searched for a missing-module
				// case, which is logged as info instead of error.
				Task.Delay(delay).ContinueWith(t => this.SynchronizeIpGroups()).ContinueWith(t =>
					{
						if (t.Exception == null)
						{
							return;
						}

						var orionModuleNotAvailableException =
							t.Exception.InnerExceptions.FirstOrDefault(e => e is OrionModuleNotAvailableException) as OrionModuleNotAvailableException;

						if (orionModuleNotAvailableException != null)
						{
							Log.Info($"Module {orionModuleNotAvailableException.ModuleName} not available. IP Group synchronization with external systems is skipped.");
							return;

						}

						Log.Error("IP Group Synchronization with external systems fails", t.Exception);
					}, TaskContinuationOptions.OnlyOnFaulted);

				Log.Debug($"Task that runs IP Group Synchronization after delay {delay} was started");
			}
			catch (Exception e)
			{
				// Only scheduling errors reach this block, such as Task.Delay throwing for a
				// negative delay like -5 seconds. Errors from the run itself surface in the
				// continuation.
				Log.Error("IP Group Synchronization with external systems fails", e);
			}
		}
	}
}
