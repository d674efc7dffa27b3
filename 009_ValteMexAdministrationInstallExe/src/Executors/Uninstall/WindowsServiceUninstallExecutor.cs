/*
 * Stops and deletes Windows services as one uninstall step reported through an observable of
 * installer messages. Uninstall picks the enumerated services that are Windows services or the
 * RabbitMQ service, and on a non-uninstall run it leaves out excluded names. It stops all chosen
 * services and waits for them, deletes each one with sc.exe, and finally removes their names from
 * a registry value list. Failures of individual deletes are collected and reported as a single
 * Error message before completion. Nothing runs until the published observable is connected, and
 * it then runs on the injected scheduler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;
using ValteMex.Administration.Utils.Extensions;
using SystemInterface.Diagnostics;
using ValteMex.Administration.Utils.Registry;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using ValteMex.Administration.WindowsServices;

[assembly: InternalsVisibleTo("ValteMex.Administration.InstallExecutor.Tests")]
namespace ValteMex.Administration.InstallExecutor.Executors.Uninstall
{
    internal class WindowsServiceUninstallExecutor : ExecutorBase
    {
        private readonly IServiceManager serviceManager;
        private readonly IScheduler rxScheduler;
        private readonly ILogger log;
        /// <summary>
        /// Sixty seconds, passed as the stop timeout to DoAsync and also used as the wait limit for
        /// each sc.exe process.
        /// </summary>
        private readonly TimeSpan DefaultTimeout = TimeSpan.FromMilliseconds(60000);
        /// <summary>
        /// Shared between Uninstall and Execute: Uninstall appends each failed delete, and Execute
        /// reads the list afterwards to decide whether to emit an Error message. The list is not
        /// cleared between runs.
        /// </summary>
        private readonly List<Exception> exceptions = new List<Exception>();
        private readonly IProcess process;
        private readonly IOipHandler oipHandler;
        private readonly IOptions options;
        private readonly IRegistryProvider registryProvider;

        public WindowsServiceUninstallExecutor(IServiceManager serviceManager, IScheduler rxScheduler, Func<Type, ILogger> loggerFactory, IProcess process, IOipHandler oipHandler, ITranslator translator, IOptions options, IRegistryProvider registryProvider)
            : base(translator)
        {
            Require.NotNull(serviceManager, nameof(serviceManager));
            Require.NotNull(rxScheduler, nameof(rxScheduler));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(process, nameof(process));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(options, nameof(options));
            Require.NotNull(registryProvider, nameof(registryProvider));


            this.serviceManager = serviceManager;
            this.rxScheduler = rxScheduler;
            this.process = process;
            this.oipHandler = oipHandler;
            this.options = options;
            this.registryProvider = registryProvider;
            log = loggerFactory(GetType());
        }

        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable.SubscribeOn(Observable.Create<InstallExecutorMessage>(statusObserver =>
            {
                Uninstall();

                if (exceptions.Any())
                {
                    // Exception messages are joined with ";", so two failures "A" and "B" give
                    // "... errors : A;B"; this text is sent untranslated.
                    string reason = "Windows Services Uninstallation finished with errors : "
                        + string.Join(";", exceptions.Select(i => i.Message));

                    log.Warn(reason);

                    statusObserver.OnNext(new InstallExecutorMessage
                    {
                        EventType = InstallExecutorEventType.Error,
                        Message = reason,
                    });

                }

                statusObserver.OnCompleted();

                return Disposable.Create(() => log.Debug("Service Manager executor has unsubscribed"));
            }), rxScheduler).Publish();
        }

        public override void Abort()
        {
        }

        private void Uninstall()
        {
            // The exclusion list does two jobs: it filters services when options.Uninstall is
            // false, and it tells CleanUpRegistry which names keep their registry values. The SWA
            // name is always in it, so a full uninstall deletes that service but keeps its
            // registry value.
            List<string> excludedServices = new List<string> { ServiceNames.SWAServiceName };
            var services = serviceManager.EnumerateOrionServices()
                .Where(s => s.IsWindowsService() || s.HasName(ServiceNames.RabbitMQServiceName)).ToList();

            if (!options.Uninstall)
                excludedServices.Add(ServiceNames.AgentServiceName);

            // A full uninstall removes every selected service; any other run skips services whose
            // names match the SWA or Agent service names.
            var servicesToUninstall = options.Uninstall
                ? services
                : services.Where(s => !s.HasName(excludedServices.ToArray())).ToList();

            // With nothing to remove, the method returns before stopping anything and before the
            // registry cleanup.
            if (!servicesToUninstall.Any())
                return;

            // DoAsync starts stop operations for all chosen names together, and the Value of each
            // returned entry is a task. Task.WaitAll blocks this thread until every task ends and
            // rethrows failures as an AggregateException.
            log.Debug("Stopping services");

            //wait until all services are stopped
            //In such a way we ensure that they wont be replaced by uninstaller (replace eg. License.dll) during stopping.

            Task.WaitAll(serviceManager
                .DoAsync(ServiceOperation.Stop, DefaultTimeout, servicesToUninstall.Select(s => s.ServiceName).ToArray())
                .Select(t => t.Value).ToArray());

            log.Info("Start uninstalling services : " + string.Join(",", servicesToUninstall.Select(x => x.DisplayName)));

            foreach (var service in servicesToUninstall)
            {
                var message = "Uninstalling " + service.DisplayName + " service";
                log.Debug(message);

                oipHandler.SendEvent(OipStrings.UninstallationHeader,
                    "Service uninstaller called. " + message + ".");

                try
                {
                    // The service name is quoted so a name with spaces stays one argument: My Svc
                    // becomes delete "My Svc". The exit code is not examined, so only exceptions
                    // raised while starting or waiting count as failures.
                    var scP = process.StartProcessWithArgs("sc.exe", "delete \"" + service.ServiceName + "\"");
                    scP.WaitForExit((int)DefaultTimeout.TotalMilliseconds);
                }
                catch (Exception e)
                {
                    // A failed service is added to the exclusion list so CleanUpRegistry keeps its
                    // registry value. The exception is recorded for Execute, and the loop
                    // continues with the next service.
                    excludedServices.Add(service.ServiceName);
                    var error = "Error while uninstalling service : " + service.DisplayName;
                    log.Error(error, e);
                    oipHandler.SendEvent(OipStrings.UninstallationHeader, $"{error}. Details : {e}", false);
                    exceptions.Add(e);
                }

                log.Debug("Service : " + service.DisplayName + " was uninstalled");
            }

            CleanUpRegistry(excludedServices);
        }

        /// <summary>
        /// Delegates to DeleteAllValues on the ServicesName key, passing the exclusion names. Any
        /// exception is logged as a warning and swallowed, so registry cleanup never adds an entry
        /// to the exceptions list.
        /// </summary>
        private void CleanUpRegistry(IEnumerable<string> excludes)
        {
            log.Debug(@"Cleanup services from registryProvider: ValteMex.Net\ConfigurationWizard\ServicesName");
            try
            {
                registryProvider.DeleteAllValues(@"ValteMex.Net\ConfigurationWizard\ServicesName", excludes);
                log.Debug("Services were successfully removed from registryProvider. Services which were excluded: " + string.Join(",", excludes));
            }
            catch (Exception e)
            {
                log.Warn("Error occurred during removing service names from registryProvider." +
                         $"Error :{e.Message}");
            }
        }
    }
}
