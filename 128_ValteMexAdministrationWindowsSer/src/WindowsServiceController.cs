/*
 * Stops a Windows service within a time budget and then forcibly ends every process tied to it; it
 * also starts services and switches their start mode through WMI. StopOrKill first turns off the
 * service's restart-on-failure setting and records its host process. It then asks the service to
 * stop, kills the leftover processes, and restores restart-on-failure in a finally block. The
 * processes to kill come from three sources: the recorded process, the current WMI ProcessId, and
 * any process whose main module matches the service's PathName, each taken together with its child
 * processes. Errors during killing are collected rather than thrown and are reduced to a single
 * Timeout or Failure result.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.Utils;
using System.Runtime.ExceptionServices;
using System.Collections.Generic;
using System.Globalization;
using ValteMex.Administration.Utils.System;
using ValteMex.Administration.Utils.System.Management;
using TimeoutException = System.ServiceProcess.TimeoutException;

namespace ValteMex.Administration.WindowsServices
{
	/// <summary>
	/// Every public operation reports its outcome as a ServiceOperationResult; only an unnamed
	/// service in StopOrKill and failures inside Start or Stop outside the wait escape as
	/// exceptions.
	/// </summary>
	public class WindowsServiceController : IWindowsServiceController
	{
		/// <summary>
		/// Builds IServiceController instances for the name-based overloads, which dispose them
		/// after use.
		/// </summary>
		private readonly IServiceControllerFactory serviceControllerFactory;
		/// <summary>
		/// Builds a short-lived restart controller for each query, disable or restore of
		/// restart-on-failure.
		/// </summary>
		private readonly IServiceRestartControllerFactory serviceRestartControllerFactory;

		/// <summary>
		/// Opens WMI objects by path, both Win32_Service for a service's ProcessId, PathName and
		/// ChangeStartMode and Win32_Process for an executable path.
		/// </summary>
		private readonly IManagementObjectFactory managementObjectFactory;
		/// <summary>
		/// Used for process lookup, child-process enumeration and entering or leaving debug mode.
		/// </summary>
		private readonly IProcessStatics processStatics;

		private readonly ILogger logger;

		public WindowsServiceController(IServiceControllerFactory serviceControllerFactory,
			IServiceRestartControllerFactory serviceRestartControllerFactory,
			IManagementObjectFactory managementObjectFactory,
			IProcessStatics processStatics,
			ILoggerFactory loggerFactory)
		{
			Require.NotNull(serviceControllerFactory, "serviceControllerFactory");
			Require.NotNull(serviceRestartControllerFactory, "serviceRestartControllerFactory");
			Require.NotNull(managementObjectFactory, "managementObjectFactory");
			Require.NotNull(processStatics, "processStatics");
			Require.NotNull(loggerFactory, "loggerFactory");

			this.serviceControllerFactory = serviceControllerFactory;
			this.serviceRestartControllerFactory = serviceRestartControllerFactory;
			this.managementObjectFactory = managementObjectFactory;
			this.processStatics = processStatics;
			// The logger is created once per instance, with this controller as its source.
			logger = loggerFactory.Create(this);
		}

		public ServiceOperationResult StopOrKill(string serviceName, TimeSpan timeout)
		{
			using (var controller = this.serviceControllerFactory.Create(serviceName))
			{
				return this.StopOrKill(controller, timeout);
			}
		}

		/// <summary>
		/// Shares one time budget across both phases, with half of it reserved for the graceful
		/// stop. If the stop finishes early, the kill phase gets the rest, and it never gets less
		/// than half. For example, with 60s, if the stop takes 40s, the 20s left is below 30s, so
		/// the kill phase gets 30s. The whole call can therefore run past the timeout by up to
		/// about half of it.
		/// </summary>
		public ServiceOperationResult StopOrKill(IServiceController serviceController, TimeSpan timeout)
		{
			var serviceName = serviceController.ServiceName;

			// Every later step, including the WMI lookups and the restore in finally, is keyed by
			// this name.
			if (serviceName == null)
				throw new InvalidOperationException("Cannot Kill a service without ServiceName");

			var clock = Stopwatch.StartNew();

			var hasRestartOnFailure = false;
			var knownServiceProcess = default(IProcess);

			var stopDeviceTimeout = TimeSpan.FromTicks(timeout.Ticks / 2);

			try
			{
				// This runs before Stop, so restart-on-failure is already off when the process
				// dies. The host process is also recorded while the service still reports it,
				// because WMI may report no ProcessId once the service has stopped.
				this.PrepareServiceForKill(serviceController, out hasRestartOnFailure, ref knownServiceProcess);

				ServiceOperationResult stop;
				try
				{
					// Any outcome, thrown or returned, still falls through to Kill, which cleans
					// up hosts that outlive the service stop.
					stop = this.Stop(serviceController, stopDeviceTimeout);

					if (stop.Result == ServiceOperationResult.ResultType.Success)
						logger.Info("Stopped " + serviceName + " Successfully, Host process may still run");
					else
						logger.Warn($"Failed to Stop {serviceName}: {stop.Result}: {stop.Message}");
				}
				catch (TimeoutException e)
				{
					// https://github.com/dotnet/corefx/issues/20713
					logger.Warn($"Failed to Stop {serviceName}, trying to Kill ({e.GetType()}: {e.Message})");
					// A stop timeout is not counted as a failure, so a successful kill afterwards
					// still yields Success overall.
					stop = new ServiceOperationResult(ServiceOperationResult.ResultType.Timeout, e.Message);
				}
				catch (Exception e)
				{
					logger.Warn("Failed to Stop " + serviceName + ", trying to Kill", e);
					stop = new ServiceOperationResult(ServiceOperationResult.ResultType.Failure, e.ToString());
				}

				var killTimeout = timeout - clock.Elapsed;
				if (killTimeout < stopDeviceTimeout)
					killTimeout = stopDeviceTimeout;

				// Kill runs even after a successful stop, because a shared or lingering host
				// process may still be alive.
				var kill = this.Kill(serviceName, knownServiceProcess, killTimeout);

				// The kill result is returned as-is only when the stop did not fail and the kill
				// succeeded. Otherwise the result is Failure, and its message joins the stop and
				// kill messages.
				if (stop.Result != ServiceOperationResult.ResultType.Failure && kill.Result == ServiceOperationResult.ResultType.Success)
					return kill;
				else if (stop.Result == ServiceOperationResult.ResultType.Failure || kill.Result != ServiceOperationResult.ResultType.Success)
					return new ServiceOperationResult(ServiceOperationResult.ResultType.Failure, stop.Message + Environment.NewLine + kill.Message);
				else
					return new ServiceOperationResult(ServiceOperationResult.ResultType.Timeout, stop.Message + Environment.NewLine + kill.Message);
			}
			catch (Exception e)
			{
				logger.Warn("Failed to Stop or Kill " + serviceName + " service", e);
				return new ServiceOperationResult(ServiceOperationResult.ResultType.Failure, e.Message);
			}
			finally
			{
				// The remaining time can be negative here; it is passed along, and the restore is
				// attempted whatever happened before.
				this.RestoreServiceAfterKill(serviceController, hasRestartOnFailure, timeout - clock.Elapsed);
			}
		}

		public ServiceOperationResult Start(string serviceName, TimeSpan timeout)
		{
			using (var controller = this.serviceControllerFactory.Create(serviceName))
			{
				return this.Start(controller, timeout);
			}
		}

		/// <summary>
		/// Nothing escapes this method, because every error is logged. The caller's serviceProcess
		/// stays unchanged when the lookup fails, and hadRestartOnFailure stays false unless the
		/// setting was actually found on.
		/// </summary>
		private void PrepareServiceForKill(IServiceController service, out bool hadRestartOnFailure, ref IProcess serviceProcess)
		{
			hadRestartOnFailure = false;

			try
			{
				// Restart-on-failure is only touched for a service that is not already stopped, so
				// a stopped service is never reconfigured or restored.
				if (service.Status != ServiceControllerStatus.Stopped)
				{
					try
					{
						using (var serviceRestartController = this.serviceRestartControllerFactory.Create())
						{
							hadRestartOnFailure = serviceRestartController.HasRestartOnFailure(service.ServiceName);
							// The flag is set before the disable attempt, so a failed disable is
							// still followed by a restore in StopOrKill's finally.
							if (hadRestartOnFailure)
							{
								this.logger.DebugFormat("Disable restart-on-failure for '{0}'", service.ServiceName);
								try
								{
									serviceRestartController.DisableRestartOnFailure(service.ServiceName);
								}
								catch (Exception e)
								{
									this.logger.WarnFormat("Failed to Disable restart-on-failure for '{0}': {1}", service.ServiceName, e);
								}
							}
							else
								this.logger.DebugFormat("Skipped already disabled restart-on-failure for '{0}'", service.ServiceName);
						}
					}
					catch (Exception e)
					{
						this.logger.WarnFormat("Disable restart-on-failure for '{0}': {1}", service.ServiceName, e);
					}
				}

				// This runs even for a stopped service. GetProcessForService then returns false
				// and serviceProcess stays as it was.
				if (this.GetProcessForService(service.ServiceName, out var knownProcess))
					serviceProcess = knownProcess;
			}
			catch (Exception e)
			{
				this.logger.ErrorFormat("Failed to Manage Service Stop for '{0}': {1}", service.ServiceName, e);
			}
		}

		/// <summary>
		/// Restores the setting only when it was found on earlier. Failures are logged, never
		/// thrown, so they cannot replace the result StopOrKill returns from the finally path.
		/// </summary>
		private void RestoreServiceAfterKill(IServiceController service, bool hadRestartOnFailure, TimeSpan timeout)
		{
			if (hadRestartOnFailure)
			{
				this.logger.DebugFormat("Restore restart-on-failure for '{0}'", service.ServiceName);
				try
				{
					using (var serviceRestartController = this.serviceRestartControllerFactory.Create())
					{
						serviceRestartController.SetRestartOnFailure(service.ServiceName);
					}
				}
				catch (Exception e)
				{
					this.logger.ErrorFormat("Failed to Restore restart-on-failure for '{0}': {1}", service.ServiceName, e);
				}
			}
		}

		/// <summary>
		/// Works in two phases over one set of processes. It first waits up to half of the
		/// remaining time for them to exit on their own. It then kills the ones still running and
		/// waits again for the rest of the time, at least 2s. For example, with 30s and 2s spent
		/// listing, the first wait is 14s. The second wait then gets whatever remains, or 2s if
		/// less is left.
		/// </summary>
		private ServiceOperationResult Kill(string serviceName, IProcess knownServiceProcess, TimeSpan timeout)
		{
			this.logger.InfoFormat("Kill service '{0}' ...", serviceName);
			var clock = Stopwatch.StartNew();

			var errors = new List<ExceptionDispatchInfo>();
			// The errors list is shared by listing, waiting and killing, so each error from these
			// steps ends up in the final result.
			var killSet = this.GetProcessesToKill(serviceName, knownServiceProcess, errors);

			this.logger.InfoFormat("Kill service '{0}' @({1})", serviceName, string.Join(", ", killSet.Select(i => i.Key)));

			var exiting = new Dictionary<int, Task>();
			using (var timer = new CancellationTokenSource())
			{
				var token = timer.Token;

				// One wait task is started per pid before any kill, so processes that exit on
				// their own during the first wait are seen.
				foreach (var process in killSet)
					exiting.Add(process.Key, this.WaitServiceProcess(serviceName, process.Key, process.Value, token));

				var stopTimeout = TimeSpan.FromTicks((timeout - clock.Elapsed).Ticks / 2);
				// The first wait is skipped when listing already used up the budget, and the code
				// goes straight to killing.
				if (stopTimeout > TimeSpan.Zero)
					this.WaitForProcessesExit(serviceName, exiting, stopTimeout, errors);

				foreach (var process in killSet)
				{
					// A pid is killed when its wait is missing, still running or canceled. A
					// faulted wait counts as completed, so that process is not killed.
					if (!exiting.TryGetValue(process.Key, out var task) || !task.IsCompleted || task.IsCanceled)
						this.KillServiceProcess(process.Key, process.Value, errors);
				}

				var waitLimit = TimeSpan.FromSeconds(2);
				var realTimeout = TimeSpan.FromTicks((timeout - clock.Elapsed).Ticks);

				if (realTimeout < waitLimit)
					realTimeout = waitLimit;

				// Canceling the token ends the pending WaitForExitAsync calls after the final
				// wait, so no wait task outlives the using block.
				timer.CancelAfter(realTimeout);
				this.WaitForProcessesExit(serviceName, exiting, realTimeout, errors);
			}

			if (errors.Count > 0)
				return CreateTimeoutOrFailure(errors.Select(i => i.SourceException).ToArray());

			return new ServiceOperationResult(ServiceOperationResult.ResultType.Success, null);
		}

		/// <summary>
		/// Returns Timeout only when each collected error is a timeout or a cancellation; any other
		/// exception type makes it Failure. Either way, the message is the full text of an
		/// AggregateException built from all of them.
		/// </summary>
		private static ServiceOperationResult CreateTimeoutOrFailure(Exception[] failures)
		{
			var hasErrors = false;

			foreach (var failure in failures)
			{
				if (!(failure is TimeoutException || failure is TaskCanceledException || failure is OperationCanceledException))
					hasErrors = true;
			}

			if (hasErrors)
			{
				var aggregate = new AggregateException(failures).ToString();
				return new ServiceOperationResult(ServiceOperationResult.ResultType.Failure, aggregate);
			}
			else
			{
				var aggregate = new AggregateException(failures).ToString();
				return new ServiceOperationResult(ServiceOperationResult.ResultType.Timeout, aggregate);
			}
		}

		private void WaitForProcessesExit(string serviceName, Dictionary<int, Task> exiting, TimeSpan timeout, List<ExceptionDispatchInfo> failures)
		{
			var waitSet = exiting.Values.ToArray();

			// WaitAny over a single WhenAll task returns 0 when all tasks finished within the
			// timeout and -1 otherwise. Unfinished tasks are only logged here, not recorded as
			// errors.
			if (Task.WaitAny(new Task[] { Task.WhenAll(waitSet) }, timeout) > -1)
				this.logger.InfoFormat("Kill service '{0}': all processes wait completed", serviceName);
			else
				this.logger.WarnFormat("Kill service '{0}': some processes did not exit in time", serviceName);

			// Only faulted tasks add errors, so a process that merely did not exit leaves no error
			// here and is handled by the kill step.
			var faults = exiting.Where(i => i.Value.IsFaulted).ToArray();

			foreach (var fault in faults)
			{
				// Task.Exception is an AggregateException wrapping the fault; the fallback only
				// covers a null value.
				var exception = fault.Value.Exception ?? new Exception($"Kill pid {fault.Key} Task error");
				failures.Add(ExceptionDispatchInfo.Capture(exception));
			}
		}

		/// <summary>
		/// Each source sits in its own try block, so a failure in one still lets the others add
		/// pids. The dictionary keeps one entry per pid, so a process found by several sources is
		/// waited on and killed once. Ids 0 and -1 are skipped because they denote no real process.
		/// </summary>
		private Dictionary<int, IProcess> GetProcessesToKill(string serviceName, IProcess knownServiceProcess, List<ExceptionDispatchInfo> failures)
		{
			var killSet = new Dictionary<int, IProcess>();
			var knownServiceProcessId = 0;

			try
			{
				knownServiceProcessId = knownServiceProcess?.Id ?? 0;
				if (knownServiceProcessId != 0 && knownServiceProcessId != -1)
				{
					killSet.Add(knownServiceProcessId, knownServiceProcess);
					// Children are listed after the parent is added, so ContainsKey in
					// ListServiceAndChildren keeps the recorded IProcess instance for this pid.
					this.ListServiceAndChildren(serviceName, knownServiceProcessId, killSet, failures);
				}
			}
			catch (Exception e)
			{
				failures.Add(ExceptionDispatchInfo.Capture(e));
				this.logger.WarnFormat("Stopped service processes of {0}: {1}", serviceName, e);
			}

			try
			{
				//preserve list from Process array when service is stopping
				if (this.GetProcessForService(serviceName, out var knownProcess) && (knownProcess.Id != knownServiceProcessId))
					this.ListServiceAndChildren(serviceName, knownProcess.Id, killSet, failures);
			}
			catch (Exception e)
			{
				failures.Add(ExceptionDispatchInfo.Capture(e));
				this.logger.WarnFormat("Listing service processes of {0}: {1}", serviceName, e);
			}

			try
			{
				// Also catches processes started from the same executable that are not the
				// service's current host.
				this.ListProcessOfService(serviceName, killSet, failures);
			}
			catch (Exception e)
			{
				failures.Add(ExceptionDispatchInfo.Capture(e));
				this.logger.WarnFormat("Listing service host processes of {0}: {1}", serviceName, e);
			}

			return killSet;
		}

		private void ListProcessOfService(string serviceName, Dictionary<int, IProcess> killSet, List<ExceptionDispatchInfo> failures)
		{
			var serviceExePath = this.GetExePathForService(serviceName); //not accounting for parameters

			// Every running process is checked, and each check may fall back to a WMI query, so
			// this step can be slow on busy machines.
			foreach (var processId in this.processStatics.GetProcesses().Where(p => this.IsProcessOfModuleName(p, serviceExePath)).Select(p => p.Id))
			{
				this.ListServiceAndChildren(serviceName, processId, killSet, failures);
			}
		}

		/// <summary>
		/// Recurses depth-first, so descendants are added before the given pid. A failure to
		/// enumerate children is recorded as an error. A failure to open a process, usually because
		/// it already exited, is only logged.
		/// </summary>
		private void ListServiceAndChildren(string serviceName, int processId, Dictionary<int, IProcess> killSet, List<ExceptionDispatchInfo> failures)
		{
			try
			{
				// Ids 0 and -1 are filtered out so the recursion never descends into entries that
				// are not real processes.
				foreach (var childPid in this.processStatics.GetChildrenProcessPid(processId).Where(pid => pid != 0 && pid != -1))
				{
					this.logger.InfoFormat("List process with pid: {0} of service {1}", childPid, serviceName);
					this.ListServiceAndChildren(serviceName, childPid, killSet, failures);
				}
			}
			catch (SystemException e)
			{
				failures.Add(ExceptionDispatchInfo.Capture(e));
				this.logger.ErrorFormat("{0}", e);
			}

			try
			{
				// A pid reached twice, through several sources or branches, is opened only once.
				if (!killSet.ContainsKey(processId))
				{
					var processToKill = this.processStatics.GetProcessById(processId);
					killSet.Add(processId, processToKill);
				}
			}
			catch (ArgumentException e)
			{
				this.logger.DebugFormat("Cannot list pid {0} of {1}: {2}: {3}", processId, serviceName, e.GetType(), e.Message);
			}
			catch (InvalidOperationException e)
			{
				this.logger.DebugFormat("Cannot list pid {0} of {1}: {2}: {3}", processId, serviceName, e.GetType(), e.Message);
			}
			catch (Exception e)
			{
				this.logger.WarnFormat("Cannot list pid {0} of {1}: {2}", processId, serviceName, e);
			}
		}

		/// <summary>
		/// Always returns a task rather than throwing. A process that has already exited yields a
		/// completed task, and any other error yields a faulted task that WaitForProcessesExit
		/// later records.
		/// </summary>
		private Task WaitServiceProcess(string serviceName, int processId, IProcess process, CancellationToken cancel)
		{
			this.logger.InfoFormat("Wait for pid {0} of {1}", processId, serviceName);

			try
			{
				return process.WaitForExitAsync(cancel);
			}
			catch (InvalidOperationException)
			{
				//process exited
				return Task.CompletedTask;
			}
			catch (Exception e)
			{
				this.logger.WarnFormat("Wait for pid {0} of {1}: {2}", processId, serviceName, e);
				return Task.FromException(e);
			}
		}

		/// <summary>
		/// Tries a plain Kill first. If that fails with anything other than "already exited", it
		/// records the error and retries with debug privileges. InvalidOperationException at either
		/// step means the process is gone and ends the method.
		/// </summary>
		private void KillServiceProcess(int processId, IProcess process, List<ExceptionDispatchInfo> failures)
		{
			this.logger.DebugFormat("Kill pid {0}", processId);

			try
			{
				process.Kill();
				return;
			}
			catch (InvalidOperationException)
			{
				//already exited
				return;
			}
			catch (Exception e)
			{
				failures.Add(ExceptionDispatchInfo.Capture(e));
				this.logger.WarnFormat("Kill pid {0}: {1}", processId, e);
			}

			this.logger.DebugFormat("Kill in Debug pid {0}", processId);

			try
			{
				this.KillInDebugMode(process);
			}
			catch (InvalidOperationException)
			{
				//already exited
				return;
			}
			catch (Exception e)
			{
				failures.Add(ExceptionDispatchInfo.Capture(e));
				this.logger.WarnFormat("KillInDebug pid {0}: {1}", processId, e);
			}
		}

		/// <summary>
		/// LeaveDebugMode runs in finally, so debug mode never outlives the call. Exceptions other
		/// than InvalidOperationException pass to KillServiceProcess, which records them.
		/// </summary>
		private void KillInDebugMode(IProcess process)
		{
			try
			{
				this.processStatics.EnterDebugMode();
				process.Kill();
			}
			catch (InvalidOperationException)
			{
				//already exited
				return;
			}
			finally
			{
				this.processStatics.LeaveDebugMode();
			}
		}

		/// <summary>
		/// Asks WMI for the executable path by pid and returns String.Empty when the lookup fails.
		/// A missing object is the expected case for a process that just exited, so it is only
		/// traced.
		/// </summary>
		private string GetProcessExecutablePath(int processId)
		{
			try
			{
				// The pid is cast to uint, which is how Win32_Process.ProcessId is typed in the
				// object path.
				using (var instance = this.managementObjectFactory.Create("Win32_Process.ProcessId='" + (uint)processId + "'"))
				{
					return instance.GetPropertyValue("ExecutablePath").ToString();
				}
			}
			catch (ManagementException e) when (e.ErrorCode == ManagementStatus.InvalidObjectPath)
			{
				//could be expected
				this.logger.TraceFormat("ProcessId {0} {1}: {2}", processId, e.GetType().FullName, e.Message);
			}
			catch (Exception e)
			{
				this.logger.DebugFormat("ProcessId {0}: {1}", processId, e.ToString());
			}

			return String.Empty;
		}

		/// <summary>
		/// Compares paths case-insensitively, as Windows file paths are. WMI is queried only when
		/// reading MainModule threw, for example when a process cannot be opened.
		/// </summary>
		private bool IsProcessOfModuleName(IProcess process, string modulePath)
		{
			string processModulePath = null;

			try
			{
				processModulePath = process.MainModule.FileName;
			}
			catch (Exception e)
			{
				//this is quite often Win32Exception + InvalidOperationException
				//https://stackoverflow.com/q/863791
				//because of special processes, ignorable
				this.logger.TraceFormat("{0}: {1}", e.GetType().FullName, e.Message);
			}

			//in x64 dotnet process cannot read path for x32 process, try using wmi
			if (processModulePath == null)
				processModulePath = this.GetProcessExecutablePath(process.Id);

			return string.Equals(processModulePath, modulePath, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Returns Success without calling Stop when the service cannot be stopped but is already
		/// Stopped. It returns Failure when the service cannot be stopped and is in any other
		/// state. A wait timeout becomes a Timeout result; other exceptions pass to StopOrKill.
		/// </summary>
		private ServiceOperationResult Stop(IServiceController serviceController, TimeSpan timeout)
		{
			this.logger.Debug("Stopping " + serviceController.ServiceName + " service");

			if (!serviceController.CanStop)
			{
				if (serviceController.Status == ServiceControllerStatus.Stopped)
				{
					const ServiceOperationResult.ResultType type = ServiceOperationResult.ResultType.Success;
					var message = serviceController.ServiceName + " service was already stopped";

					this.logger.Debug(message);
					return new ServiceOperationResult(type, message);
				}
				else
				{
					const ServiceOperationResult.ResultType type = ServiceOperationResult.ResultType.Failure;
					var message = serviceController.ServiceName + " service cannot be stopped";

					this.logger.Warn(message);
					return new ServiceOperationResult(type, message);
				}
			}

			serviceController.Stop();

			try
			{
				serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeout);

				this.logger.Debug(serviceController.ServiceName + " service stopped");
				return new ServiceOperationResult(ServiceOperationResult.ResultType.Success, null);
			}
			catch (TimeoutException e)
			{
				var message = string.Format("Stopping {0} service timed out ({1}: {2})",
					serviceController.ServiceName,
					e.GetType(), e.Message);

				this.logger.Warn(message, e);

				const ServiceOperationResult.ResultType type = ServiceOperationResult.ResultType.Timeout;
				return new ServiceOperationResult(type, message);
			}
		}

		/// <summary>
		/// Only the Running state short-circuits. Every other state, including StartPending, issues
		/// a Start call before waiting. A wait timeout becomes a Timeout result, and other
		/// exceptions propagate to the caller.
		/// </summary>
		public ServiceOperationResult Start(IServiceController serviceController, TimeSpan timeout)
		{
			this.logger.Debug("Starting " + serviceController.ServiceName + " service");

			if (serviceController.Status == ServiceControllerStatus.Running)
			{
				const ServiceOperationResult.ResultType type = ServiceOperationResult.ResultType.Success;
				var message = serviceController.ServiceName + " service was already running";
				this.logger.Debug(message);
				return new ServiceOperationResult(type, message);
			}

			serviceController.Start();

			try
			{
				serviceController.WaitForStatus(ServiceControllerStatus.Running, timeout);

				this.logger.Debug(serviceController.ServiceName + " service started");
				return new ServiceOperationResult(ServiceOperationResult.ResultType.Success, null);
			}
			catch (TimeoutException e)
			{
				var message = string.Format("Starting {0} service timed out ({1}: {2})",
					serviceController.ServiceName,
					e.GetType(), e.Message);

				this.logger.Warn(message, e);

				const ServiceOperationResult.ResultType type = ServiceOperationResult.ResultType.Timeout;
				return new ServiceOperationResult(type, message);
			}
		}

		/// <summary>
		/// The result type is Success whenever the WMI call does not throw. The value returned by
		/// ChangeStartMode is only passed on as the message text.
		/// </summary>
		public ServiceOperationResult Disable(IServiceController serviceController, TimeSpan timeout)
		{
			this.logger.Debug("Disabling " + serviceController.ServiceName + " service");

			try
			{
				using (var managementObject = this.CreateManagementObject(serviceController.ServiceName))
				{
					var result = managementObject.InvokeMethod("ChangeStartMode", new object[] { "Disabled" });
					return new ServiceOperationResult(ServiceOperationResult.ResultType.Success, Convert.ToString(result));
				}
			}
			catch (Exception e)
			{
				return new ServiceOperationResult(ServiceOperationResult.ResultType.Failure, e.ToString());
			}
		}

		/// <summary>
		/// As with Disable, the WMI return value becomes the message and only an exception produces
		/// Failure.
		/// </summary>
		public ServiceOperationResult Enable(IServiceController serviceController, TimeSpan timeout)
		{
			this.logger.Debug("Enabling " + serviceController.ServiceName + " service");

			try
			{
				using (var managementObject = this.CreateManagementObject(serviceController.ServiceName))
				{
					// Enabling sets the start mode to automatic.
					var result = managementObject.InvokeMethod("ChangeStartMode", new object[] { "Automatic" });
					return new ServiceOperationResult(ServiceOperationResult.ResultType.Success, Convert.ToString(result));
				}
			}
			catch (Exception e)
			{
				return new ServiceOperationResult(ServiceOperationResult.ResultType.Failure, e.ToString());
			}
		}


		/// <summary>
		/// Returns true only for a non-zero ProcessId that resolves to a process. WMI reports 0 for
		/// a service with no running process, so that case and any non-convertible value give
		/// false. WMI errors are thrown to the caller, and each caller wraps this call in a try
		/// block.
		/// </summary>
		private bool GetProcessForService(string serviceName, out IProcess process)
		{
			using (var managementObject = this.CreateManagementObject(serviceName))
			{
				var value = managementObject.GetPropertyValue("ProcessId");

				if (value is IConvertible obj)
				{
					// ToUInt32 matches the uint32 type of Win32_Service.ProcessId; a larger value
					// would throw here.
					var serviceProcessId = obj.ToUInt32(CultureInfo.InvariantCulture);
					if (serviceProcessId != 0 && serviceProcessId != UInt64.MaxValue)
					{
						process = this.processStatics.GetProcessById((int)serviceProcessId);
						return process != null;
					}
					else
					{
						this.logger.DebugFormat("Win32_Service(Name='{0}').ProcessId N/A", serviceName);
						process = null;
						return false;
					}
				}
				else
				{
					this.logger.InfoFormat("Win32_Service(Name='{0}').ProcessId was ({1})", serviceName, value);
					process = null;
					return false;
				}
			}
		}

		private string GetExePathForService(string serviceName)
		{
			using (var managementObject = this.CreateManagementObject(serviceName))
			{
				// PathName is the full command line registered for the service, so it matches a
				// module path only when it holds nothing but the executable path.
				return managementObject.GetPropertyValue("PathName").ToString();
			}
		}

		private IManagementObject CreateManagementObject(string serviceName)
		{
			// Builds the WMI object path with the service name inside single quotes.
			return this.managementObjectFactory.Create("Win32_Service.Name='" + serviceName + "'");
		}
	}
}
