/*
 * Wraps one Windows service behind IOrionServiceController and runs start, stop, restart and
 * disable as thread-pool tasks. Each start or stop first checks its precondition in TryDoAsync and
 * delegates the real work to the injected IWindowsServiceController. WaitForAsync then blocks
 * until the wrapped IServiceController reaches the target status. The public start and stop calls
 * dispose this object when they finish. Restart keeps the object alive through its stop step and
 * leaves disposal to the final start, so an instance should not be reused after any of these three
 * completes. Outcomes come back as ServiceOperationResult values.
 */
using System;
using System.ServiceProcess;
using System.Threading.Tasks;

using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Utils.Helpers;
using ValteMex.Logging;

namespace ValteMex.Administration.WindowsServices.Models
{
    public class AsyncWindowsServiceController : DisposableBase, IOrionServiceController
    {
        private static readonly Log log = new Log();

        private readonly string serviceName;
        /// <summary>
        /// Not readonly because Dispose sets it to null after disposing it.
        /// </summary>
        private IServiceController serviceController;
        private readonly IWindowsServiceController windowsServiceController;

        /// <summary>
        /// Builds a ServiceControllerWrapper from the name; this object then disposes that wrapper
        /// in Dispose.
        /// </summary>
        public AsyncWindowsServiceController(string serviceName, IWindowsServiceController windowsServiceController) : this(new ServiceControllerWrapper(serviceName), windowsServiceController)
        {
        }

        public AsyncWindowsServiceController(IServiceController serviceController,
                                             IWindowsServiceController windowsServiceController)
        {
            this.serviceController = serviceController ?? throw new ArgumentNullException(nameof(serviceController));
            this.windowsServiceController = windowsServiceController ?? throw new ArgumentNullException(nameof(windowsServiceController));
            // Cached once so log messages still have the name without going back to the
            // controller.
            serviceName = serviceController.ServiceName;
        }

        /// <summary>
        /// Blocks a pool thread in WaitForStatus for up to the timeout. A
        /// System.ServiceProcess.TimeoutException becomes a Timeout result, and any other exception
        /// faults the task. The using block disposes controllerToDispose on every exit path.
        /// </summary>
        private Task<ServiceOperationResult> WaitForAsync(IOrionServiceController controllerToDispose, ServiceControllerStatus waitForStatus, TimeSpan timeout)
        {
            return Task.Run(()=>
            {
                // When controllerToDispose is this object, the wrapped controller is released only
                // after WaitForStatus has returned.
                using (controllerToDispose)
                {
                    try
                    {
                        serviceController.WaitForStatus(waitForStatus, timeout);
                        log.InfoFormat("Service '{0}' state is '{1}'", serviceName, waitForStatus);
                        return new ServiceOperationResult(ServiceOperationResult.ResultType.Success);
                    }
                    catch (System.ServiceProcess.TimeoutException)
                    {
                        log.WarnFormat("Service '{0}' did not went to '{1}' state in {2}ms", serviceName, waitForStatus, timeout.TotalMilliseconds);
                        return new ServiceOperationResult(ServiceOperationResult.ResultType.Timeout);
                    }
                }
            });
        }

        /// <summary>
        /// If canDoCheck fails but the service already sits in targetStatus, the result is Success
        /// and doAction never runs. For example, stopping a Stopped service makes CanStop false and
        /// Status equal to Stopped, so StopOrKill is not called. Any exception from the check, the
        /// status read or doAction becomes a Failure result carrying the exception text.
        /// </summary>
        private Task<ServiceOperationResult> TryDoAsync(string operationName, Func<bool> canDoCheck, ServiceControllerStatus targetStatus, Func<ServiceOperationResult> doAction)
        {
            return Task.Run(() =>
            {
                try
                {
                    if (!canDoCheck())
                    {
                        var status = serviceController.Status;
                        if (status==targetStatus)
                        {
                            log.VerboseFormat("Service '{0}' is already in state '{1}'", serviceName, status);
                            return new ServiceOperationResult(ServiceOperationResult.ResultType.Success, "Service is already in a target state");
                        }

                        log.WarnFormat("Cannot call '{0}' on service '{1}'. Current state: '{2}'", operationName, serviceName, serviceController.Status);
                        return new ServiceOperationResult(ServiceOperationResult.ResultType.Failure, "Operation cannot be performed");
                    }

                    log.DebugFormat("Calling '{0}' on service '{1}'", operationName, serviceName);
                    return doAction();
                }
                catch (Exception e)
                {
                    log.ErrorFormat("Error when trying to call '{0}' on service '{1}', Error:{2}", operationName, serviceName, e);
                    return new ServiceOperationResult(ServiceOperationResult.ResultType.Failure, e.ToString());
                }
            });
        }

        /// <summary>
        /// On Success it waits for waitForStatus, and that wait's result is returned. Any other
        /// result is reported as Failure with the original message, so a Timeout returned by
        /// doAction also surfaces as Failure.
        /// </summary>
        private async Task<ServiceOperationResult> TryDoAndWaitAsync(bool disposeController, string operationName, Func<bool> canDoCheck, Func<ServiceOperationResult> doAction, ServiceControllerStatus waitForStatus, TimeSpan timeout)
        {
            // A NoServiceController is disposed in place of this object when the caller still
            // needs the wrapped controller afterwards.
            var controllerToDispose = disposeController ? (IOrionServiceController)this : new NoServiceController();

            var result = await TryDoAsync(operationName, canDoCheck, waitForStatus, doAction).ConfigureAwait(false);

            if (result.Result == ServiceOperationResult.ResultType.Success)
            {
                return await WaitForAsync(controllerToDispose, waitForStatus, timeout).ConfigureAwait(false);
            }

            controllerToDispose.Dispose();

            return new ServiceOperationResult(ServiceOperationResult.ResultType.Failure, result.Message);
        }

        private Task<ServiceOperationResult> TryStartAsync(TimeSpan timeout, bool disposeController)
        {
            // Any status other than Running counts as startable, so Stopped, StartPending or
            // Paused all reach Start.
            return TryDoAndWaitAsync(disposeController, "start", () => serviceController.Status != ServiceControllerStatus.Running,
                                     () => windowsServiceController.Start(serviceController, timeout), ServiceControllerStatus.Running, timeout);
        }

        private Task<ServiceOperationResult> TryStopAsync(TimeSpan timeout, bool disposeController)
        {
            // A service that reports CanStop false while not yet Stopped, such as one still
            // starting, yields Failure.
            return TryDoAndWaitAsync(disposeController, "stop", () => serviceController.CanStop, () => windowsServiceController.StopOrKill(serviceController, timeout), ServiceControllerStatus.Stopped, timeout);
        }

        public async Task<ServiceOperationResult> TryStartAsync(TimeSpan timeout)
        {
            return await TryStartAsync(timeout, true).ConfigureAwait(false);
        }

        public async Task<ServiceOperationResult> TryStopAsync(TimeSpan timeout)
        {
            return await TryStopAsync(timeout, true).ConfigureAwait(false);
        }

        public async Task<ServiceOperationResult> TryRestartAsync(TimeSpan timeout)
        {
            // The stop step runs without disposal so the same controller can still be used for the
            // start.
            var stopResult = await TryStopAsync(timeout, false).ConfigureAwait(false);
            if (stopResult.Result == ServiceOperationResult.ResultType.Success)
            {
                //Wait for status should be fast enough to wait for each step separately. We do not want to be locked by some timeout on stop wait.
                await WaitForAsync(new NoServiceController(), ServiceControllerStatus.Stopped, timeout);

                // This start disposes the object, which ends the restart. The result of the extra
                // Stopped wait above is discarded.
                return await TryStartAsync(timeout, true).ConfigureAwait(false);
            }

            // The stop step kept the controller open, so it must be released here on the failure
            // path.
            Dispose();
            return stopResult;
        }

        public Task<ServiceOperationResult> TryDisableAsync(TimeSpan timeout)
        {
            // Runs without a precondition check and without disposal, and exceptions fault the
            // task instead of becoming a Failure result.
            return Task.Run(() => windowsServiceController.Disable(serviceController, timeout));
        }

        /// <summary>
        /// The disposing flag is not consulted. Because using accepts null, a second call after the
        /// field is cleared does nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            using (serviceController)
            {
                serviceController = null;
            }
        }
    }
}
