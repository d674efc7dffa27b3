/*
 * Disables the Windows services that the service manager reports as Orion services, runs one
 * disable attempt per service in parallel and logs one summary line. Services from IServiceManager
 * are filtered, turned into controllers through IWindowsServiceProvider, and each controller's
 * TryDisableAsync is started at once. A delay task bounded by the same timeout races the combined
 * task. If the delay wins, only a warning is logged, and the method still waits for every attempt
 * before it logs success or failure. Exceptions are logged through the chosen logger and rethrown.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Extensions;

namespace ValteMex.Administration.WindowsServices
{
    public class OrionServiceDisabler : IOrionServiceDisabler
    {
        private readonly ILogger log;
        private readonly IServiceManager serviceManager;
        private readonly IWindowsServiceProvider windowsServiceProvider;
        private readonly IOptions options;

        public OrionServiceDisabler(
            IServiceManager serviceManager,
            IWindowsServiceProvider windowsServiceProvider,
            IOptions options,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(serviceManager, "serviceManager");
            Require.NotNull(windowsServiceProvider, "windowsServiceProvider");
            Require.NotNull(options, "options");
            Require.NotNull(loggerFactory, "loggerFactory");
            this.serviceManager = serviceManager;
            this.windowsServiceProvider = windowsServiceProvider;
            this.options = options;
            // The logger is created for the runtime type, so a subclass logs under its own type.
            this.log = loggerFactory.Invoke(this.GetType());
        }

        async Task IOrionServiceDisabler.DisableOrionServices(TimeSpan timeout, CancellationToken cancel, ILogger logger)
        {
            // A null logger argument falls back to the instance logger, so every log call below
            // has a target.
            logger = logger ?? this.log;

            try
            {
                // Yielding first hands the returned task back to the caller before the synchronous
                // enumeration and controller lookups run.
                await Task.Yield();

                var excludedServices = this.options.Uninstall
                    ? null
                    : new[] { ServiceNames.AgentServiceName }; // if agent is really installed within Orion Installation, we do not want see it in services at all

                // ToList materializes the filtered services once, because the list is read again
                // for the count and names in each log message.
                var services = this.serviceManager.EnumerateOrionServices()
                    .Where(s => s.IsWindowsService())
                    .Where(s => !s.HasName(excludedServices))
                    .ToList();

                // This sequence is lazy: GetServiceController runs for each service only when
                // ToArray below enumerates it.
                var serviceControllers = services
                    .Select(s => this.GetServiceController(s, logger));

                var tasks = serviceControllers
                    .Select(c => SafeTryDisableAsync(c, timeout)) // some services can report or raise Exceptions when access them
                    .ToArray();

                var resultTask = Task.WhenAll(tasks);
                // The delay uses the same timeout and the caller's token, and cancelling the token
                // ends it in a canceled state.
                var cancelTask = Task.Delay(timeout, cancel);

                var complete = await Task.WhenAny(resultTask, cancelTask);
                if (complete == cancelTask)
                {
                    // A canceled delay is awaited so that TaskCanceledException reaches the catch
                    // block, while an elapsed timeout falls through to the warning.
                    if (complete.IsFaulted || complete.IsCanceled)
                    {
                        await complete;
                    }

                    logger.WarnFormat("Disabling all Orion services Timeout ({0})[{1}]", services.Count(), string.Join(", ", services.Select(s => s.ServiceName)));
                }

                // This line is also reached after a timeout, so it still waits for every disable
                // attempt, and a single non-Success result turns the summary into an error.
                var results = await resultTask;
                if (results.All(result => result.Result == ServiceOperationResult.ResultType.Success))
                {
                    logger.InfoFormat("Disabled all Orion services ({0})[{1}]", services.Count(), string.Join(", ", services.Select(s => s.ServiceName)));
                }
                else
                {
                    logger.ErrorFormat("Disabling all Orion services Failure ({0})[{1}]", services.Count(), string.Join(", ", services.Select(s => s.ServiceName)));
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("Disabling all Orion services {0}", ex);
                throw;
            }
        }

        /// <summary>
        /// A provider exception is logged and replaced by a NoServiceController, so one failing
        /// lookup does not stop the lookups for the remaining services.
        /// </summary>
        private Models.IOrionServiceController GetServiceController(OrionService service, ILogger logger)
        {
            try
            {
                return this.windowsServiceProvider.GetServiceController(service.ServiceName);
            }
            catch (Exception exGetController)
            {
                logger.ErrorFormat("{0}", exGetController);
                return new Models.NoServiceController();
            }
        }

        /// <summary>
        /// Only a synchronous throw from TryDisableAsync becomes a Failure result carrying the
        /// exception text, and a task that faults later surfaces through await resultTask.
        /// </summary>
        private static Task<ServiceOperationResult> SafeTryDisableAsync(
                Models.IOrionServiceController control,
                TimeSpan timeout)
        {
            try
            {
                return control.TryDisableAsync(timeout);
            }
            catch (Exception ex)
            {
                return Task.FromResult(new ServiceOperationResult(ServiceOperationResult.ResultType.Failure, ex.ToString()));
            }
        }
    }
}
