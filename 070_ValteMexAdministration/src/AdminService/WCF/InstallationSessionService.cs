/*
 * Runs an installation or upgrade session that spans several servers, exposed as a single-instance
 * WCF service whose calls may run concurrently on that one instance. The session and each server's
 * stage, progress, pre-install state and message live in the session repository. Every method here
 * reads them from it or writes them back to it. Most operations first confirm that the local
 * machine is the primary main poller, then act on the current session. That session is normally
 * produced by GetOrCreate, so it must exist before the check, preflight, exclude and include calls
 * run. Update checks fan out to one worker per server; each worker queries the remote update-state
 * service with retries and records its outcome per server. Per-server failures are gathered into
 * one fault for the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.Win32;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.CentralizedUpgrade;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Installer;
using InstallationSession = ValteMex.Administration.Contract.AdminService.Session.InstallationSession;
using ValteMex.Administration.InstallExecutor.Exceptions;
using ValteMex.Administration.InstallExecutor.Executors.Uninstall;
using ValteMex.Administration.InstallExecutor.Extensions;
using ValteMex.Administration.Parser.Exceptions;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Utils.Registry;
using ValteMex.ReleaseManagement.Model;
using IOException = System.IO.IOException;

namespace ValteMex.Administration.AdminService.WCF
{
    /// <summary>
    /// <see cref="IInstallationSessionService"/> implementation.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true, UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class InstallationSessionService : IInstallationSessionService
    {
        /// <summary>
        /// Number of attempts per server when asking for its update state. With 3, the loop tries
        /// with i = 1, 2 and 3 and rethrows the exception from the third attempt.
        /// </summary>
        const int MaxNumberOfTries = 3;
        readonly IOrionServerTypeDetector orionServerTypeDetector;
        readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory;
        readonly ICentralizedUpgradeTerminator centralizedUpgradeTerminator;
        readonly IPreflightCheckDataProvider preflightCheckDataProvider;
        readonly IPreflightCheckStarter preflightCheckStarter;
        readonly IOipIdProvider oipIdProvider;
        readonly IRefreshService refreshService;
        readonly ITranslator translator;
        readonly ILogger logger;
        readonly IConnectionErrorDetailsProvider connectionErrorDetailsProvider;
        readonly IProductCatalogProviderWithJsonAccess productCatalogProvider;
        readonly IInstallationSessionValuesProvider installationSessionValuesProvider;
        readonly IRegistryProvider registryProvider;
        readonly IInstallationSessionRepository sessionRepository;
        readonly IOipHandler oipHandler;
        readonly IUninstallChainItemsProvider uninstallChainItemsProvider;
        readonly ILegacyModulesDetector legacyModulesDetector;

        /// <summary>
        /// Every dependency is required to be non-null. The logger is built from the factory using
        /// the runtime type, so a derived class would log under its own type.
        /// </summary>
        public InstallationSessionService(
            IOrionServerTypeDetector orionServerTypeDetector,
            ISwAdminInternalProxyFactoryWrapper swAdminInternalProxyFactory,
            ICentralizedUpgradeTerminator centralizedUpgradeTerminator,
            IPreflightCheckDataProvider preflightCheckDataProvider,
            IInstallationSessionRepository sessionRepository,
            Func<Type, ILogger> loggerFactory,
            IPreflightCheckStarter preflightCheckStarter,
            IRefreshService refreshService,
            IOipIdProvider oipIdProvider,
            ITranslator translator,
            IConnectionErrorDetailsProvider connectionErrorDetailsProvider,
            IProductCatalogProviderWithJsonAccess productCatalogProvider,
            IInstallationSessionValuesProvider installationSessionValuesProvider,
            IRegistryProvider registryProvider,
            IOipHandler oipHandler,
            IUninstallChainItemsProvider uninstallChainItemsProvider,
            ILegacyModulesDetector legacyModulesDetector)
        {
            Require.NotNull(orionServerTypeDetector, nameof(orionServerTypeDetector));
            Require.NotNull(swAdminInternalProxyFactory, nameof(swAdminInternalProxyFactory));
            Require.NotNull(centralizedUpgradeTerminator, nameof(centralizedUpgradeTerminator));
            Require.NotNull(preflightCheckDataProvider, nameof(preflightCheckDataProvider));
            Require.NotNull(sessionRepository, nameof(sessionRepository));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(preflightCheckStarter, nameof(preflightCheckStarter));
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(oipIdProvider, nameof(oipIdProvider));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(connectionErrorDetailsProvider, nameof(connectionErrorDetailsProvider));
            Require.NotNull(installationSessionValuesProvider, nameof(installationSessionValuesProvider));
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(uninstallChainItemsProvider, nameof(uninstallChainItemsProvider));
            Require.NotNull(legacyModulesDetector, nameof(legacyModulesDetector));

            this.orionServerTypeDetector = orionServerTypeDetector;
            this.swAdminInternalProxyFactory = swAdminInternalProxyFactory;
            this.centralizedUpgradeTerminator = centralizedUpgradeTerminator;
            this.preflightCheckDataProvider = preflightCheckDataProvider;
            this.sessionRepository = sessionRepository;
            this.preflightCheckStarter = preflightCheckStarter;
            this.refreshService = refreshService;
            this.oipIdProvider = oipIdProvider;
            this.translator = translator;
            this.connectionErrorDetailsProvider = connectionErrorDetailsProvider;
            this.productCatalogProvider = productCatalogProvider;
            this.installationSessionValuesProvider = installationSessionValuesProvider;
            this.registryProvider = registryProvider;
            this.oipHandler = oipHandler;
            this.uninstallChainItemsProvider = uninstallChainItemsProvider;
            this.legacyModulesDetector = legacyModulesDetector;

            this.logger = loggerFactory(GetType());
        }

        /// <inheritdoc />
        public InstallationSession GetCurrent()
        {
            return sessionRepository.GetCurrent();
        }

        /// <inheritdoc />
        public InstallationSession Get(int sessionId)
        {
            logger.Info($"Getting Centralized Upgrade Session with Id: {sessionId}");
            return sessionRepository.Get(sessionId);
        }

        /// <inheritdoc />
        public InstallationSession GetOrCreate()
        {
            // A parameterless call creates an Upgrade session when no session exists yet.
            return GetOrCreate(InstallationSessionType.Upgrade);
        }

        /// <inheritdoc />
        public InstallationSession GetOrCreate(InstallationSessionType sessionType)
        {
            logger.Info("Getting or creating Centralized Upgrade Session");
            // If a current session already exists it is returned as is, whatever session type was
            // requested.
            return GetOrCreateSession(sessionType);
        }

        /// <inheritdoc />
        public InstallationSessionStage GetStage()
        {
            logger.Info("Getting CU stage");

            InstallationSession session = GetCurrent();

            // A missing session maps to None, so the stage can be asked for before any session has
            // been created.
            InstallationSessionStage stage = session?.Stage ?? InstallationSessionStage.None;

            logger.Debug($"Returning CU stage: {stage}");

            return stage;
        }

        /// <inheritdoc />
        public void CheckForUpdates()
        {
            try
            {
                logger.Info($"Checking for updates.");

                // Throws before any session data is read if this machine is a scalability engine
                // or its role cannot be detected.
                EnsureIsPrimaryMainPollerOrionServer();

                InstallationSession session = GetCurrent();

                // A session already in the ConnectionCheck stage is treated as a check in
                // progress, so a repeated call returns without starting new workers.
                if (IsConnectionCheckStage(session))
                {
                    logger.Info($"Checking for updates is already pending.");
                    return;
                }

                // Puts the session into ConnectionCheck and resets the main poller server. Each
                // other server is reset by its own worker below.
                StartConnectionCheckInternal(session);

                // Excluded servers get no worker. Exceptions thrown by the workers surface from
                // Parallel.ForEach wrapped in an AggregateException, which the first catch
                // handles.
                Parallel.ForEach(
                    session.OrionServers.Where(x => x.PreInstallState != OrionServerPreInstallState.Excluded),
                    server => { GetOrionServerUpdateStatus(session, server, sessionRepository); });

                logger.Info($"Checking for updates invoked for all servers.");

            }
            catch (AggregateException ex)
            {
                logger.Error("Check for updates failed", ex);
                // The converted fault carries one message per failing server. The conversion can
                // also throw a product-catalog fault directly instead of returning one.
                throw HandleAggregateException(ex);
            }
            catch (Exception ex)
            {
                logger.Error("Check for updates failed", ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void CheckServerForUpdates(string hostName)
        {
            try
            {
                logger.Info($"Checking for updates for server '{hostName}'.");

                EnsureIsPrimaryMainPollerOrionServer();

                InstallationSession session = GetCurrent();

                if (!IsConnectionCheckStage(session))
                {
                    // Unlike CheckForUpdates, only the session stage is set here; the main poller
                    // server record is not reset.
                    sessionRepository.SetStage(session.SessionId, InstallationSessionStage.ConnectionCheck);
                    logger.Info("Checking for updates status was set for session.");
                }

                // Host names are matched case-insensitively with invariant culture, and the first
                // match wins if names repeat.
                var orionServer = session.OrionServers.FirstOrDefault(x => x.Name.Equals(hostName, StringComparison.InvariantCultureIgnoreCase));

                if (orionServer == null)
                {
                    logger.Warn($"Server '{hostName}' does not exists.");
                    return;
                }

                // Skips the server when its own connection check is already marked Running.
                if ((orionServer.Stage == OrionServerStage.ConnectionCheck) && (orionServer.StageProgress == OrionServerStageProgress.Running))
                {
                    logger.Info($"Checking for updates is already pending for server '{hostName}'.");
                    return;
                }

                // Only servers whose state is neither Updatable nor Excluded are checked again.
                // For example, a server in NotUpdatable, Failed or Unknown is rechecked, while an
                // Updatable server keeps its result.
                if ((orionServer.PreInstallState != OrionServerPreInstallState.Updatable)
                    && (orionServer.PreInstallState != OrionServerPreInstallState.Excluded))
                {
                    GetOrionServerUpdateStatus(session, orionServer, sessionRepository);
                }

            }
            catch (Exception ex)
            {
                logger.Error($"Check for updates for server '{hostName}' failed", ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void StartConnectionCheck()
        {
            logger.Info("Starting connection check");
            try
            {
                EnsureIsPrimaryMainPollerOrionServer();

                var session = GetCurrent();

                if (IsConnectionCheckStage(session))
                {
                    logger.Info("Connection check already started");
                    return;
                }

                StartConnectionCheckInternal(session);

                logger.Info("Connection check started");
            }
            catch (Exception ex)
            {
                logger.Error("Starting ConnectionCheck failed.", ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void StartPreflightCheck()
        {
            logger.Info("Starting preflight checks");
            try
            {
                EnsureIsPrimaryMainPollerOrionServer();

                var session = GetCurrent();

                // Counts as already running only while the stage is PreflightCheck and progress is
                // below 100. At 100, or in any other stage, the checks start again from the
                // beginning.
                if (session.Stage == InstallationSessionStage.PreflightCheck
                    && preflightCheckDataProvider.GetProgress(session.OrionServers) < 100)
                {
                    logger.Debug("PreflightCheck is already in progress!");
                    return;
                }

                // Legacy packages are only logged here; nothing is started or blocked because of
                // them.
                uninstallChainItemsProvider.LogLegacyPackagesIfExist(legacyModulesDetector, logger);
                ICollection<InstallationSessionOrionServer> servers = session.OrionServers;

                // The stage is set before any server starts, so GetStage reports PreflightCheck
                // while the per-server checks are being launched.
                sessionRepository.SetStage(session.SessionId, InstallationSessionStage.PreflightCheck);

                logger.Debug($"Starting PreflightCheck. SessionId: {session.SessionId}");

                Parallel.ForEach(
                    servers,
                    server =>
                    {
                        // Earlier results are cleared and stored before this server's check
                        // starts, so they do not remain in the repository during the new run.
                        server.PreflightChecks = string.Empty;
                        sessionRepository.UpdateOrionServer(server);
                        preflightCheckStarter
                            .StartOrionServerPreflightCheck(sessionRepository, session, server);
                    });

                logger.Info($"Starting preflight check invoked for all servers");
            }
            catch (Exception ex)
            {
                logger.Error("Starting PreflightCheck failed.", ex);
                throw;
            }
        }

        /// <inheritdoc />
        public void CancelPreflightCheck()
        {
            logger.Info("Cancelling preflight checks");
            try
            {
                EnsureIsPrimaryMainPollerOrionServer();

                var session = GetCurrent();

                ICollection<InstallationSessionOrionServer> servers = session.OrionServers;

                // Cancelling leaves the session in the PreflightCheck stage. Each server is set to
                // ActionRequired with its results cleared before the cancel request is sent to it.
                sessionRepository.SetStage(session.SessionId, InstallationSessionStage.PreflightCheck);

                logger.Debug($"Cancelling PreflightCheck. SessionId: {session.SessionId}");

                Parallel.ForEach(
                    servers,
                    server =>
                    {
                        server.PreflightChecks = string.Empty;
                        server.StageProgress = OrionServerStageProgress.ActionRequired;
                        sessionRepository.UpdateOrionServer(server);
                        preflightCheckStarter
                            .CancelOrionServerPreflightCheck(sessionRepository, session, server);
                    });

                logger.Info($"Cancelling preflight check invoked for all servers");
            }
            catch (Exception ex)
            {
                logger.Error("Cancelling PreflightCheck failed.", ex);
                throw;
            }
        }

        /// <inheritdoc />
        public bool CancelSession()
        {
            logger.Info("Cancelling session");
            EnsureIsPrimaryMainPollerOrionServer();
            // All data is refreshed first, and the session is read before the terminator runs, so
            // the event receives the session as it was before cancellation.
            refreshService.Refresh(RefreshType.All);
            var sessionToCancel = sessionRepository.GetCurrent();
            bool result = centralizedUpgradeTerminator.CancelSession();
            logger.Debug($"Cancellation result: {result}");
            oipHandler.SendSessionCanceledOipEvent(sessionToCancel, result);
            // The registry is reset whatever the cancellation result. A failure there is only
            // logged and does not change the returned value.
            ResetRegistry();
            return result;
        }

        /// <inheritdoc />
        public bool DeactivateSession()
        {
            logger.Info("Deactivating session");
            EnsureIsPrimaryMainPollerOrionServer();
            refreshService.Refresh(RefreshType.All);
            var deactivateSession = sessionRepository.GetCurrent();
            // Unlike cancellation, deactivation sends a completed event and leaves the registry
            // untouched.
            var result = centralizedUpgradeTerminator.DeactivateSession();
            oipHandler.SendSessionCompletedOipEvent(deactivateSession, result);
            logger.Debug($"Deactivation result: {result}");
            return result;
        }

        /// <inheritdoc />
        public bool ExcludeServerFromSession(string hostName)
        {
            // A null host name is rejected. An unknown name throws instead of returning false.
            Require.NotNull(hostName, nameof(hostName));
            EnsureIsPrimaryMainPollerOrionServer();
            var session = GetCurrent();
            logger.Info($"Request exclude server from upgrade session. Host {hostName}. SessionId: {session.SessionId}");

            var orionServer = session.OrionServers.FirstOrDefault(x => x.Name.Equals(hostName, StringComparison.InvariantCultureIgnoreCase));
            if (orionServer == null)
            {
                throw new OrionServerHostNameException("Cannot find server with name: " + hostName);
            }

            // Relies on the declaration order of the stage enum: Installation itself can still be
            // excluded, but any later stage cannot.
            if (orionServer.Stage > OrionServerStage.Installation)
            {
                logger.Warn("Cannot exclude server : " + orionServer.Name + " from upgrade session. Installation is already running");
                return false;
            }

            try
            {
                // Workers that are still checking this server read the stored state through
                // IsServerExcluded, so once this is saved they stop retrying and discard their
                // results.
                orionServer.PreInstallState = OrionServerPreInstallState.Excluded;
                // During a connection check the excluded server is shown as a failed connection
                // check instead of keeping its previous progress.
                if (session.Stage == InstallationSessionStage.ConnectionCheck)
                {
                    orionServer.Stage = OrionServerStage.ConnectionCheck;
                    orionServer.StageProgress = OrionServerStageProgress.Failed;
                }

                sessionRepository.UpdateOrionServer(orionServer);
                logger.Info($"Server {hostName} excluded from session with Id: {session.SessionId}");
            }
            catch (Exception ex)
            {
                logger.Error("Excluding server from upgrade session failed", ex);
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public bool IncludeServerIntoSession(string hostName)
        {
            Require.NotNull(hostName, nameof(hostName));
            EnsureIsPrimaryMainPollerOrionServer();
            var session = GetCurrent();
            logger.Info($"Request include server into upgrade session. Host {hostName}. SessionId: {session.SessionId}");

            var orionServer = session.OrionServers.FirstOrDefault(x => x.Name.Equals(hostName, StringComparison.InvariantCultureIgnoreCase));
            if (orionServer == null)
            {
                throw new OrionServerHostNameException("Cannot find server with name: " + hostName);
            }

            try
            {
                // Inclusion resets the state to Unknown instead of restoring any earlier state,
                // and it applies in every stage. The server is checked again on the next update
                // check.
                orionServer.PreInstallState = OrionServerPreInstallState.Unknown;
                sessionRepository.UpdateOrionServer(orionServer);
                logger.Info($"Server {hostName} included into session with Id: {session.SessionId}");
            }
            catch (Exception ex)
            {
                logger.Error("Including server into upgrade session failed", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resets only the main poller server, to Unknown, ConnectionCheck and NotStarted, after
        /// moving the session into the ConnectionCheck stage.
        /// </summary>
        void StartConnectionCheckInternal(InstallationSession session)
        {
            sessionRepository.SetStage(session.SessionId, InstallationSessionStage.ConnectionCheck);

            var mainPolingServer = session.GetMainPollerServer();
            mainPolingServer.PreInstallState = OrionServerPreInstallState.Unknown;
            mainPolingServer.Stage = OrionServerStage.ConnectionCheck;
            mainPolingServer.StageProgress = OrionServerStageProgress.NotStarted;
            sessionRepository.UpdateOrionServer(mainPolingServer);
        }

        InstallationSession GetOrCreateSession(InstallationSessionType sessionType)
        {
            try
            {
                EnsureIsPrimaryMainPollerOrionServer();
                var currentSession = sessionRepository.GetCurrent();

                if (currentSession != null)
                {
                    return currentSession;
                }

                logger.Info($"Creating installation session with type {sessionType}");

                // Reading the target products and the product catalog version can raise the
                // parser, IO and catalog exceptions handled in the catch below.
                var parameters = GetParameters(sessionType);

                currentSession = sessionRepository.Create(parameters);
                // A null result from Create becomes a generic exception. That exception is not in
                // the expected set, so the catch logs it and rethrows it.
                if (currentSession == null)
                {
                    throw new Exception("Failed to create a session.");
                }

                // A new event id is created only after the session has been stored, and before the
                // started event is sent for it.
                oipIdProvider.CreateNewIdForSession();

                // For two products the log shows, for example, "A:1.0, B:2.0"; a null or empty
                // list shows the placeholder text instead.
                var selectedProducts = currentSession.SelectedProducts.IsNullOrEmpty()
                    ? "[Null or empty]"
                    : string.Join(", ", currentSession.SelectedProducts.Select(x => $"{x.Name}:{x.Version}"));

                logger.Info($"Installation session created. SessionID: {currentSession.SessionId}. Selected products: {selectedProducts}");
                oipHandler.SendSessionStartedOipEvent(currentSession);

                return currentSession;

            }
            catch (Exception ex)
            {
                // Parser, file-not-found, IO and product-catalog failures are read as a missing
                // product catalog on the primary server. Any other exception is logged and
                // rethrown unchanged.
                var isExpectedException = ex is ParserException
                                          || ex is System.IO.FileNotFoundException
                                          || ex is IOException
                                          || ex is FailedToGetProductCatalogException;

                if (isExpectedException)
                {
                    // This call always throws, so the lines after it run only for unexpected
                    // exceptions.
                    ThrowMainPollerConnectionFailedException(ex);
                }

                logger.Error("Creating installation session failed.", ex);
                throw;
            }
        }

        /// <summary>
        /// The session is pinned to the catalog data version read at creation time and to the
        /// products targeted on the main poller.
        /// </summary>
        InstallationParameters GetParameters(InstallationSessionType sessionType)
        {
            var selectedProducts = installationSessionValuesProvider.GetMainPollerTargetProducts();

            return new InstallationParameters
            {
                ProductCatalogVersion = productCatalogProvider.GetProductCatalogVersion().DataVersion,
                SelectedProducts = selectedProducts,
                SessionType = sessionType
            };
        }

        /// <summary>
        /// Logs the original exception, then throws a translated
        /// MainPollerConnectionFailedException; it never returns normally.
        /// </summary>
        void ThrowMainPollerConnectionFailedException(Exception ex)
        {
            logger.Error("Creating installation session failed - failed to get Product Catalog from primary Orion server, because of", ex);
            throw new MainPollerConnectionFailedException(translator.Translate("The Product Catalog file is missing on the primary Orion server. Run the installer on the primary Orion server, and then start new upgrade session."));
        }

        /// <summary>
        /// Runs on a worker thread for one server. It marks the server Running, queries the update
        /// state with retries, and then records the result unless the server was excluded in the
        /// meantime. All writes go through the repository's update by server name with a delegate,
        /// not through the server object that was passed in.
        /// </summary>
        void GetOrionServerUpdateStatus(
            InstallationSession session,
            InstallationSessionOrionServer server,
            IInstallationSessionRepository repository)
        {
            Require.NotNull(server, nameof(server));

            try
            {
                logger.Info($"Checking for updates. SessionId: {server.SessionId}, ServerName: '{server.Name}'");

                repository.UpdateOrionServer(
                    server.Name,
                    updatedServer =>
                    {
                        updatedServer.PreInstallState = OrionServerPreInstallState.Unknown;
                        updatedServer.Stage = OrionServerStage.ConnectionCheck;
                        updatedServer.StageProgress = OrionServerStageProgress.Running;
                    });

                // Every server is asked about the same set: the products selected for the session.
                var result = GetOrionServerUpdateStatusWithRetry(session.SelectedProducts, server, repository);

                // If the server was excluded while it was being queried, the result is discarded
                // so that the Excluded state stays in place.
                if (IsServerExcluded(repository, server.Name))
                {
                    return;
                }

                repository
                    .UpdateOrionServer(
                        server.Name,
                        updatedServer =>
                        {
                            updatedServer.PreInstallState = result.PreInstallState;
                            updatedServer.Stage = OrionServerStage.ConnectionCheck;
                            // Only NotUpdatable yields Failed progress; every other state yields
                            // Finished. For example, Failed gives Finished progress and the
                            // response's own message, while Updatable gives Finished progress and
                            // a message from the connection error details provider.
                            updatedServer.StageProgress = result.PreInstallState == OrionServerPreInstallState.NotUpdatable
                                ? OrionServerStageProgress.Failed
                                : OrionServerStageProgress.Finished;
                            updatedServer.Message = result.PreInstallState == OrionServerPreInstallState.Failed
                                ? result.Message
                                : connectionErrorDetailsProvider.GetConnectionErrorDetails(updatedServer);
                            updatedServer.KeepAlive = DateTimeOffset.UtcNow;
                            logger.Info($"Checking for updates ended. SessionId: {updatedServer.SessionId}, updatedServerName: '{updatedServer.Name}', PreInstallState: {updatedServer.PreInstallState}, StageProgress: {updatedServer.StageProgress}, Message: {updatedServer.Message}");
                        });
            }
            catch (FaultException<MainPollerConnectionFailedException> ex)
            {
                ThrowProductCatalogServerException(session, server, repository, ex);
            }
            catch (FaultException<FailedToGetProductCatalogException> ex)
            {
                ThrowProductCatalogServerException(session, server, repository, ex);
            }
            catch (Exception ex)
            {
                // For other errors, a server excluded in the meantime is left alone and the error
                // is dropped. Otherwise the server is marked failed and NotUpdatable, and a
                // ServerException carrying the exception type and message is thrown, for example
                // "System.TimeoutException: ...".
                if (!IsServerExcluded(repository, server.Name))
                {
                    logger.ErrorFormat("Checking for updates failed. SessionId: {0}, ServerName: '{1}': {2}", session.SessionId, server.Name, ex);
                    repository.UpdateOrionServer(
                        server.Name,
                        updatedServer =>
                        {
                            updatedServer.StageProgress = OrionServerStageProgress.Failed;
                            updatedServer.PreInstallState = OrionServerPreInstallState.NotUpdatable;
                            updatedServer.Message = connectionErrorDetailsProvider.GetConnectionErrorDetails(updatedServer);
                        });
                    throw new ServerException(server.Name, ex.GetType().FullName + ": " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Generic over the fault detail type so both catalog fault types share this code. The
        /// detail's type is passed into the ServerException so HandleAggregateException can
        /// recognise it later.
        /// </summary>
        void ThrowProductCatalogServerException<T>(InstallationSession session, InstallationSessionOrionServer server, IInstallationSessionRepository repository, FaultException<T> ex)
        {
            logger.Error($"Checking for updates failed. SessionId: {session.SessionId}, ServerName: '{server.Name}'", ex);
            repository.UpdateOrionServer(
                server.Name,
                updatedServer =>
                {
                    updatedServer.StageProgress = OrionServerStageProgress.Failed;
                    updatedServer.PreInstallState = OrionServerPreInstallState.NotUpdatable;
                    updatedServer.Message = "Failed to get state of orion server: " + updatedServer.Name + ". Error: " + ex.Message;
                });

            throw new ServerException(server.Name, ex.Message, ex.Detail?.GetType());
        }

        UpdateStateResponse GetOrionServerUpdateStatusWithRetry(
            PackageReference[] packages,
            InstallationSessionOrionServer server,
            IInstallationSessionRepository repository)
        {
            // Exclusion is checked before each attempt, so excluding a server stops further
            // retries. A new proxy is created and disposed for each attempt, and there is no delay
            // between attempts.
            for (int i = 1; i <= MaxNumberOfTries; i++)
            {
                try
                {
                    if (IsServerExcluded(repository, server.Name))
                    {
                        return new UpdateStateResponse(OrionServerPreInstallState.Excluded, "Cancel getting update state. Server : " + server.Name + " was excluded");
                    }

                    logger.Debug($"Trying to get update state. Try number:{i}, ServerName: '{server.Name}'");

                    using (var proxy = swAdminInternalProxyFactory.CreateUpdateStateServiceProxy(server.Name))
                    {
                        var response = proxy.GetUpdateState(packages);
                        logger.Debug($"Update state for server {server.Name} retrieved");
                        return response;
                    }
                }
                catch (Exception e)
                {
                    logger.Warn($"Trying to get update state failed. OrionServer: {server.Name}, Try number: {i}, Exception: {e.Message}");

                    // Earlier failures are only logged as warnings. The last one is rethrown with
                    // its original stack.
                    if (i == MaxNumberOfTries)
                    {
                        throw;
                    }
                }
            }

            // Reached only if MaxNumberOfTries were below 1, since otherwise every iteration
            // either returns or, on the last attempt, rethrows.
            throw new InvalidOperationException();
        }

        void EnsureIsPrimaryMainPollerOrionServer()
        {
            // A role that cannot be detected (null) is rejected in the same way as a scalability
            // engine.
            var serverRole = orionServerTypeDetector.GetOrionServerType();
            if (serverRole == null || serverRole.IsScalabilityEngine)
            {
                logger.Warn("Method for Main Poller invoked on Scalability Engine.");
                throw new IsNotPrimaryMainPollerOrionServerException();
            }
        }

        static bool IsConnectionCheckStage(InstallationSession session)
        {
            return session.Stage == InstallationSessionStage.ConnectionCheck;
        }

        /// <summary>
        /// Turns worker failures into one fault. The first ServerException that carries a catalog
        /// or main-poller fault type throws a translated product-catalog fault at once. Otherwise
        /// the first message for each server name is kept, inner exceptions of other types are
        /// ignored, and ServersExceptions stays null when no ServerException is present. The caller
        /// throws the returned fault.
        /// </summary>
        FaultException<CustomAggregateException> HandleAggregateException(AggregateException ex)
        {
            var aggregateException = new CustomAggregateException();

            foreach (var item in ex.InnerExceptions)
            {
                var serverException = item as ServerException;
                if (serverException != null)
                {
                    if (serverException.FaultExceptionType == typeof(FailedToGetProductCatalogException)
                        || serverException.FaultExceptionType == typeof(MainPollerConnectionFailedException))
                    {
                        throw new FaultException<FailedToGetProductCatalogException>(
                            new FailedToGetProductCatalogException(),
                            new FaultReason(translator.Translate("The Product Catalog file is missing on the primary Orion server. Cancel current upgrade session, then run the installer on the primary Orion server, and then start new upgrade session.")));
                    }

                    if (aggregateException.ServersExceptions == null)
                    {
                        aggregateException.ServersExceptions = new Dictionary<string, string>();
                    }

                    if (!aggregateException.ServersExceptions.ContainsKey(serverException.ServerName))
                    {
                        aggregateException.ServersExceptions.Add(serverException.ServerName, serverException.Message);
                    }
                }
            }

            return new FaultException<CustomAggregateException>(aggregateException, new FaultReason("Errors occured during contacting servers."));
        }

        void ResetRegistry()
        {
            try
            {
                // Stores the string "False", which is what false.ToString() produces, as a string
                // value.
                registryProvider.SetValue(@"ValteMex\Installer", "SendEvaluationInformation", false.ToString(), RegistryValueKind.String);
            }
            catch (Exception ex)
            {
                logger.Warn("Error while accessing registryProvider.", ex);
            }
        }

        /// <summary>
        /// Reads a fresh copy of the current session each time, so it sees exclusions saved by
        /// other concurrent calls. A server name that is not found counts as not excluded.
        /// </summary>
        bool IsServerExcluded(IInstallationSessionRepository repository, string serverName)
        {
            var server = repository.GetCurrent().OrionServers.FirstOrDefault(p => p.Name.EqualsIgnoreCase(serverName));
            if (server == null)
            {
                return false;
            }

            return server.PreInstallState == OrionServerPreInstallState.Excluded;
        }
    }
}
