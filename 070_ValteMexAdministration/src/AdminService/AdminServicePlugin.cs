/*
 * Hosts the secure admin-manager WCF endpoint and runs a foreground worker thread that reacts to
 * four named wait handles and to a periodic keep-alive. Start opens the secure host and fetches
 * the restart, web-site restart, database-reset and product-catalog-store handles from
 * AdminServiceManager. It then logs an Orion event if the stored version is older than the running
 * one, and finally starts eventWaiter. The thread loops on WaitHandle.WaitAny, sends each signaled
 * index to adminServiceManager, owinService, ResetDbConnection or
 * productCatalogProviderWithDbAccess, and on each one-minute timeout updates the keep-alive and
 * may start a download. Dispose cancels the shared CancellationTokenSource to end the loop, and it
 * releases the handles and the token source only once the thread has joined.
 */
using System;
using System.ServiceModel;
using System.Threading;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Host;
using ValteMex.Administration.Orion;
using ValteMex.Administration.OWIN;
using ValteMex.Administration.Utils.Helpers;
using ValteMex.Logging;
using ValteMex.Data.SQL;
using ValteMex.Orion.Common;

namespace ValteMex.Administration.AdminService
{
    internal class AdminServicePlugin : AdminPluginBase
    {
        private static readonly Log log = new Log();

        private readonly IAdminServiceManagerService adminServiceManagerService;
        private readonly IWcfHelper wcfHelper;
        private readonly IAdminServiceManager adminServiceManager;
        private readonly IEngines engines;
        private readonly IOrionEvents orionEvents;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IProductCatalogProviderWithDbAccess productCatalogProviderWithDbAccess;
        private ServiceHost wcfServiceHost;

        private ServiceHost secureWcfServiceHost;

        /// <summary>
        /// Created by Start; Dispose clears it only after a successful join, so a non-null value
        /// after Dispose means the thread outlived the five-second wait.
        /// </summary>
        private Thread eventWaitThread;
        private EventWaitHandle orionReconfiguredEvent;
        private EventWaitHandle orionWebSiteReconfiguredEvent;
        private EventWaitHandle orionDbConnectionResetEvent;
        private EventWaitHandle orionStoreProductCatalogToDatabaseEvent;
        /// <summary>
        /// Its token's wait handle is slot 0 in the waiter's array; cancelling it is the only way
        /// shown here to make eventWaiter return.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private IOwinService owinService;

        public AdminServicePlugin(IWcfHelper wcfHelper,
            IHostConfiguration hostConfiguration,
            IAdminServiceManagerService adminServiceManagerService,
            IAdminServiceManager adminServiceManager,
            IEngines engines,
            IOrionEvents orionEvents,
            IOwinService owinService,
            IProductCatalogProviderWithDbAccess productCatalogProviderWithDbAccess)
        {
            Require.NotNull(wcfHelper, nameof(wcfHelper));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(adminServiceManager, nameof(adminServiceManager));
            Require.NotNull(engines, nameof(engines));
            Require.NotNull(orionEvents, nameof(orionEvents));
            Require.NotNull(owinService, nameof(owinService));
            Require.NotNull(productCatalogProviderWithDbAccess, nameof(productCatalogProviderWithDbAccess));

            this.adminServiceManagerService = adminServiceManagerService;
            this.wcfHelper = wcfHelper;
            this.hostConfiguration = hostConfiguration;
            this.adminServiceManager = adminServiceManager;
            this.engines = engines;
            this.orionEvents = orionEvents;
            this.owinService = owinService;
            this.productCatalogProviderWithDbAccess = productCatalogProviderWithDbAccess;
        }

        public override void Start()
        {
            secureWcfServiceHost = wcfHelper.OpenSecure(adminServiceManagerService, "SecureAdminServiceManager",
                "DefaultNetTcpBindingConfig");
            orionReconfiguredEvent = Contract.AdminService.AdminServiceManager.GetRestartRequestEvent();
            orionWebSiteReconfiguredEvent = Contract.AdminService.AdminServiceManager.GetRestartSwaWebSiteEvent();
            orionDbConnectionResetEvent = Contract.AdminService.AdminServiceManager.GetResetDbConnectionEvent();
            orionStoreProductCatalogToDatabaseEvent = Contract.AdminService.AdminServiceManager.GetStoreProductCatalogToDatabaseEvent();
            cancellationTokenSource = new CancellationTokenSource();
            // Runs synchronously on the caller of Start and does not let exceptions escape,
            // because TryShowServiceUpdatedOrionEvent catches everything.
            TryShowServiceUpdatedOrionEvent();
            // A foreground thread keeps the process alive until eventWaiter returns, which is why
            // Dispose cancels the token and joins the thread; BelowNormal priority lets it yield
            // to other threads.
            eventWaitThread = new Thread(eventWaiter) {IsBackground = false, Priority = ThreadPriority.BelowNormal};
            eventWaitThread.Start();
        }

        private void eventWaiter()
        {
            log.Debug("Waiting thread started");

            // Array position is both the value WaitAny returns and the switch case that handles
            // it; because WaitAny reports the lowest signaled index, cancellation at index 0 wins
            // when several handles are set together.
            var h = new[]
            {
                cancellationTokenSource.Token.WaitHandle,
                orionReconfiguredEvent,
                orionWebSiteReconfiguredEvent,
                orionDbConnectionResetEvent,
                orionStoreProductCatalogToDatabaseEvent
            };

            // 60000 ms, so an idle loop refreshes the keep-alive once a minute; events arriving
            // less than a minute apart delay the keep-alive, since each WaitAny starts a fresh
            // timeout.
            const int waitingInMS = 60000;
            // Equal to WaitHandle.WaitTimeout, the value WaitAny returns when no handle is
            // signaled within waitingInMS.
            const int updateKeepAliveEvent = 258;

            // Starting with the timeout value makes the first pass run the keep-alive check at
            // once, before any wait.
            int idx = updateKeepAliveEvent;

            while (true)
            {
                // The try covers one iteration, so a failing handler is logged and the loop goes
                // back to waiting instead of ending the thread.
                try
                {
                switch (idx)
                {
                    case 0:
                        log.Debug("Waiter was canceled.");
                        return;
                    case 1:
                        log.Debug("Restart was requested");
                        adminServiceManager.Restart();
                        break;
                    case 2:
                        log.Debug("Restart Swa website was requested");
                        owinService.Restart();
                        break;
                    case 3:
                        log.Debug("Reset database connection was requested");
                        ResetDbConnection();
                        break;
                    case 4:
                        log.Debug("Store Product Catalog to Database was requested");
                        productCatalogProviderWithDbAccess.StoreProductCatalogToDatabase();
                        break;
                    case updateKeepAliveEvent:
                        // Only a true result with a non-blank URI starts an install; the call gets
                        // the loop's token but is not awaited, so the loop goes straight on to the
                        // next wait.
                        if (engines.UpdateKeepAliveAndCheck(out var newUri) && !string.IsNullOrWhiteSpace(newUri))
                        {
                            adminServiceManager.DownloadAndInstallAsync(newUri, cancellationTokenSource.Token);
                        }

                        break;
                    default:
                        log.ErrorFormat("Unexpected handle with index '{0}' ended.", idx);
                        break;
                }
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Handling of waited event with index '{0}' failed.", idx), ex);
                }

                idx = WaitHandle.WaitAny(h, waitingInMS);
            }
        }

        /// <summary>
        /// Compares the version stored in the database with the running AppVersion and records a
        /// service-updated Orion event when the stored one is lower, for example 1.2 stored and 1.3
        /// running; a null or 0.x stored version counts as no previous install.
        /// </summary>
        private void TryShowServiceUpdatedOrionEvent()
        {
            try
            {
                var orionPreviousVersion = engines.GetMyVersionFromDb();
                if (orionPreviousVersion != null && orionPreviousVersion.Major > 0)
                {
                    var currentVersion = hostConfiguration.AppVersion;
                    if (orionPreviousVersion < currentVersion)
                    {
                        log.InfoFormat("Service was updated from version '{0}' to '{1}'", orionPreviousVersion,
                            currentVersion);
                        orionEvents.InsertServiceUpdated(hostConfiguration.HostName);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("Cannot check if service was updated.", ex);
            }
        }

        /// <summary>
        /// Runs on the waiter thread for index 3, clearing OrionConfiguration's connection string
        /// before the two DatabaseFunctions calls, in that order.
        /// </summary>
        private void ResetDbConnection()
        {
            OrionConfiguration.ClearConnectionString();
            DatabaseFunctions.ResetConnectionString();
            DatabaseFunctions.RefreshDatabaseConnection();
        }

        /// <summary>
        /// Host disposal and cancellation happen whether or not disposing is true; the join and the
        /// handle cleanup happen only when it is.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            (wcfServiceHost as IDisposable)?.Dispose();
            wcfServiceHost = null;

            (secureWcfServiceHost as IDisposable)?.Dispose();
            secureWcfServiceHost = null;

            // Cancelling signals slot 0 of the waiter's array, so a thread blocked in WaitAny
            // returns at once, while one busy inside a handler sees it only after that handler
            // finishes.
            cancellationTokenSource?.Cancel();

            if (disposing && eventWaitThread != null)
            {
                // The handles and token source are disposed only if the thread has exited, since a
                // running thread may still be waiting on them; after a timeout they are left in
                // place and only a warning is logged.
                if (eventWaitThread.Join(TimeSpan.FromSeconds(5)))
                {
                    orionReconfiguredEvent?.Dispose();
                    orionReconfiguredEvent = null;
                    orionWebSiteReconfiguredEvent?.Dispose();
                    orionWebSiteReconfiguredEvent = null;
                    orionDbConnectionResetEvent?.Dispose();
                    orionDbConnectionResetEvent = null;
                    orionStoreProductCatalogToDatabaseEvent?.Dispose();
                    orionStoreProductCatalogToDatabaseEvent = null;
                    eventWaitThread = null;
                    cancellationTokenSource?.Dispose();
                    cancellationTokenSource = null;
                }
                else
                {
                    log.Warn("Waiting thread did not finish in specified timeout");
                }
            }
        }
    }
}
