using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Utils.System
{
	/// <summary>
	/// Waits for service processes and their direct children to exit.
	/// </summary>
	public class OrionServiceStatusChecker : IOrionServiceStatusChecker
	{
		private readonly ILogger log;
		private readonly IProcessStatics processStatics;

		public OrionServiceStatusChecker(IProcessStatics processStatics, Func<Type, ILogger> loggerFactory)
		{
			Require.NotNull(processStatics, "processStatics");
			Require.NotNull(loggerFactory, "loggerFactory");

			this.processStatics = processStatics;
			this.log = loggerFactory(this.GetType());
		}

		/// <summary>
		/// Waits until the specified services and their child processes are stopped.
		/// </summary>
		/// <remarks>
		/// This method acts like <see cref="Thread.Join()"/> overloads.
		/// It returns true even if the processes are already stopped or do not exist.
		/// On dead-lock causes or some other not handled issue false will be returned.
		/// </remarks>
		/// <param name="services">The specific Orion services to wait for them</param>
		/// <param name="cancel">A cancellation token</param>
		public async Task<bool> WaitForServicesStoppedAsync(IEnumerable<OrionService> services, CancellationToken cancel)
		{
			// The process list is captured once, so children started after this point are not
			// waited for.
			IProcess[] processes = GetProcessesWithChildren(services, cancel);

			// nothing to wait are running
			if (processes.Length == 0)
			{
				return true;
			}

			// Never completes on its own and only ends when cancel fires. The token is also passed
			// to each wait, so cancellation can surface from either task.
			Task canceled = Task.Delay(-1, cancel);

			try
			{
				Task<int[]> waitingForExit = Task.WhenAll(processes.Select(process => process.WaitForExitAsync(cancel)));
				Task firstCompleted = await Task.WhenAny(canceled, waitingForExit).ConfigureAwait(false);

				if (firstCompleted == waitingForExit)
				{
					// some process has exited - check errors
					await waitingForExit.ConfigureAwait(false);
					return true;
				}

				// Reached only on cancellation; awaiting throws OperationCanceledException, and
				// the general catch turns it into false.
				await firstCompleted.ConfigureAwait(false);
			}
			catch (ArgumentException argEx)
			{
				// happend when at least one process was not started
				log.WarnFormat("Failed to Wait for Services Stopped: {0}", argEx.Message);
				return false;
			}
			catch (InvalidOperationException invOpEx)
			{
				log.WarnFormat("Failed to Wait for Services Stopped: {0}", invOpEx.Message);
				return false;
			}
			catch (Exception generalEx)
			{
				// may cause by ValteMex.Administration.Utils.System.ProcessWrap.WaitForExitAsync
				// there can be InvalidOperationException("There is no process associated with this object.")
				// e. g., the service has been restarted during its shutdown, so we got the processes
				// that does not exists since the shutdown has been finished
				log.ErrorFormat("Failed to Wait for Services Stopped: {0}", generalEx);
				return false;
			}

			// Kept for the compiler; the await above always throws.
			return false;
		}

		private IProcess[] GetProcessesWithChildren(IEnumerable<OrionService> services, CancellationToken cancel)
		{
			var list = new List<IProcess>();

			foreach (OrionService service in services.ToArray())
			{
				cancel.ThrowIfCancellationRequested();

				try
				{
					// 0 and -1 mean the service has no running process.
					if (service.ProcessId == 0 || service.ProcessId == -1)
					{
						log.DebugFormat("No process of service '{0}' found", service.ServiceName);
						continue;
					}

					IProcess process = this.processStatics.GetProcessById(service.ProcessId);

					if (process.Id == 0 || process.Id == -1)
					{
						log.DebugFormat("Process {0} of service '{1}' not found", service.ProcessId, service.ServiceName);
						continue;
					}

					list.Add(process);

					// add child processes to wait
					foreach (ProcessInfo child in this.processStatics.GetChildProcesses(process.Id))
					{
						if (child.ProcessId == 0 || child.ProcessId == -1)
						{
							log.DebugFormat("Child process of '{0}' ({1}) not found",
								service.ServiceName, process.Id);
							continue;
						}

						try
						{
							// A child may exit between the query and this call;
							// Process.GetProcessById then throws ArgumentException, which is
							// logged at debug level only.
							list.Add(this.processStatics.GetProcessById(child.ProcessId));
						}
						catch (ArgumentException aex)
						{
							log.DebugFormat("Cannot capture child process of '{0}' ({1}={2}) {3}",
								service.ServiceName, child.ProcessId, child.Name, aex.Message);
						}
						catch (Exception ex)
						{
							log.WarnFormat("Cannot capture child process of '{0}' ({1}={2}) {3}",
								service.ServiceName, child.ProcessId, child.Name, ex);
						}
					}
				}
				catch (ArgumentException aex)
				{
					log.DebugFormat("Cannot get processes of '{0}' {1}", service.ServiceName, aex.Message);
				}
				catch (Exception ex)
				{
					log.WarnFormat("Cannot get processes of '{0}' {1}", service.ServiceName, ex);
				}
			}

			return list.ToArray();
		}
	}
}
