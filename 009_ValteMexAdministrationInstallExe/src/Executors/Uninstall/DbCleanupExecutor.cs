/*
 * Removes this host's records from the Orion database during an uninstall, depending on the server
 * role that is detected. On subscription it reads the role. An additional website removes its
 * website entry, an additional or free poller removes its poller entry, and other types take no
 * role-specific step. Independently of that, an HA role also removes the HA server entry, so an HA
 * poller gets both removals. Every removal is keyed by hostConfiguration.HostName. Failures are
 * logged and turned into an Error message with no text, and the sequence still completes.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.InstallExecutor.InstallMessages;

namespace ValteMex.Administration.InstallExecutor.Executors.Uninstall
{
    internal class DbCleanupExecutor : ExecutorBase
    {
        private readonly ILogger log;
        private readonly IScheduler rxScheduler;
        private readonly IOipHandler oipHandler;
        private readonly IOrionServerTypeDetector orionServerTypeDetector;
        private readonly IOrionDbDataProvider orionDbDataProvider;
        private readonly IHostConfiguration hostConfiguration;

        public DbCleanupExecutor(
            ITranslator translator,
            Func<Type, ILogger> loggerFactory,
            IScheduler rxScheduler,
            IOipHandler oipHandler,
            IOrionServerTypeDetector orionServerTypeDetector,
            IOrionDbDataProvider orionDbDataProvider,
            IHostConfiguration hostConfiguration)
            : base(translator)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(rxScheduler, nameof(rxScheduler));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(orionServerTypeDetector, nameof(orionServerTypeDetector));
            Require.NotNull(orionDbDataProvider, nameof(orionDbDataProvider));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));

            log = loggerFactory(GetType());
            this.rxScheduler = rxScheduler;
            this.oipHandler = oipHandler;
            this.orionServerTypeDetector = orionServerTypeDetector;
            this.orionDbDataProvider = orionDbDataProvider;
            this.hostConfiguration = hostConfiguration;
        }


        /// <summary>
        /// The work starts on rxScheduler once the published observable is connected. The HA
        /// removal runs after the role-specific step and regardless of whether that step failed.
        /// </summary>
        public override IConnectableObservable<InstallExecutorMessage> Execute()
        {
            return Observable
                .Create<InstallExecutorMessage>(observer =>
                {
                    var serverRole = orionServerTypeDetector.GetOrionServerType();

                    switch (serverRole.ServerType)
                    {
                        case OrionServerType.AdditionalWebsite:
                            RemoveAdditionalWebsiteFromDb(observer);
                            break;
                        case OrionServerType.AdditionalPoller:
                        case OrionServerType.FreePoller:
                            RemovePollerFromDb(observer);
                            break;
                    }

                    if (serverRole.IsHa)
                    {
                        RemoveHaServer(observer);
                    }

                    observer.OnCompleted();
                    return System.Reactive.Disposables.Disposable.Create(() => { log.Debug("Db leftovers executor has unsubscribed"); });
                })
                .SubscribeOn(rxScheduler)
                .Publish();
        }

        /// <summary>
        /// Left empty, so database removals that have started are not cancelled.
        /// </summary>
        public override void Abort()
        {
        }

        /// <summary>
        /// The host name is read inside the try block, so a failure while reading it is caught and
        /// reported like a failed database call.
        /// </summary>
        private void RemoveHaServer(IObserver<InstallExecutorMessage> observer)
        {
            try
            {
                var serverName = hostConfiguration.HostName;

                log.Info($"Removing HA server named '{serverName}' from DB.");

                orionDbDataProvider.RemoveHaServer(serverName);
            }
            catch (Exception e)
            {
                log.Error("Error occurred during removing of HA server", e);
                observer.OnNext(new InstallExecutorMessage {EventType = InstallExecutorEventType.Error});
            }
        }

        /// <summary>
        /// The OIP event is sent before the database call, so the attempt is recorded even if the
        /// removal throws. The "completed" log line is written after a failure too.
        /// </summary>
        private void RemoveAdditionalWebsiteFromDb(IObserver<InstallExecutorMessage> observer)
        {
            log.Info("Removing additional website from DB started.");

            try
            {
                oipHandler.SendEvent(OipStrings.UninstallationHeader,
                    $"Remove additional website from db called for host - '{hostConfiguration.HostName}'", true);
                orionDbDataProvider.RemoveAdditionalWebSite(hostConfiguration.HostName);
            }
            catch (Exception ex)
            {
                log.Error("Error during removing additional website from Db.", ex);
                observer.OnNext(new InstallExecutorMessage {EventType = InstallExecutorEventType.Error});
            }

             log.Info("Removing additional website from DB completed.");
        }

        /// <summary>
        /// Handles both AdditionalPoller and FreePoller roles. It mirrors the website removal: OIP
        /// event, database call, and an Error message to the observer on any exception.
        /// </summary>
        private void RemovePollerFromDb(IObserver<InstallExecutorMessage> observer)
        {
            log.Info("Removing poller from DB started.");

            try
            {
                oipHandler.SendEvent(OipStrings.UninstallationHeader,
                    $"Remove poller from db called for host - '{hostConfiguration.HostName}'", true);
                orionDbDataProvider.RemovePoller(hostConfiguration.HostName);
            }
            catch (Exception ex)
            {
                log.Error("Error during removing poller from Db.", ex);
                observer.OnNext(new InstallExecutorMessage { EventType = InstallExecutorEventType.Error });
            }

            log.Info("Removing poller from DB completed.");
        }
    }
}
