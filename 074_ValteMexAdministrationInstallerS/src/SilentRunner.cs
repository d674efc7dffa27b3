/*
 * Drives an unattended installation or upgrade from command-line options and returns a numeric
 * exit code. Run encrypts credentials, adjusts the workflow type and the certificate for fresh
 * installs, and sets the server role. Unless recovery is pending, it also configures the main
 * installation and chooses features. When no centralized upgrade session is active, it validates
 * the catalog and the chain, runs preflight checks and confirms every confirmation issue. It then
 * starts the installation and turns any error left on the session into an exception. Every failure
 * flows into one catch, which publishes an error report to all reporters and returns that
 * exception's exit code.
 */
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Common.Utils;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders.WebApi;
using ValteMex.Administration.Installer.AuxiliarySuites;
using ValteMex.Administration.Installer.Services;
using ValteMex.Administration.Installer.Silent.Exceptions;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.UpdateEngine.Features;
using ValteMex.Administration.Utils;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Administration.Installer.Silent
{
    public class SilentRunner : ISilentRunner
    {
        private readonly ICachingDiagnosticsClient diagnosticsClient;
        private readonly IInstallerFacade installerFacade;
        private readonly ICloseHandler closeHandler;
        private readonly IOptions options;
        private readonly ISilentRunnerExceptionFactory silentRunnerExceptionFactory;
        private readonly IHostConfiguration hostConfig;
        private readonly IConfirmationPreflightChecksHandler confirmationPreflightChecksHandler;
        private readonly IInstallationReporterProvider installationReporterProvider;
        private readonly IOrionCertificateProvider orionCertificateProvider;
        private readonly IRecoveryDataProvider recoveryDataProvider;
        private readonly IMainPollerProductCatalogProvider mainPollerProductCatalogProvider;
        /// <summary>
        /// Fetched once from the session store in the constructor. The helpers read role and errors
        /// from it, and the catch reads its last error report from it.
        /// </summary>
        private readonly IInstallationSession session;
        private readonly IInstallerCredentialsEncryptingService credentialsEncryptingService;
        private readonly IFeaturesService featuresService;
        private readonly ICuSessionChecker cuSessionChecker;
        private readonly IOipOptInSetter oipOptInSetter;
        private readonly IInstallationConfigurator installationConfigurator;
        private readonly IProductCatalogProvider currentProductCatalogProvider;
        private readonly ILogger logger;

        /// <summary>
        /// dbAccessDetector and installationSessionRepository are checked for null but not kept,
        /// and sessionStore serves only to fetch the installer session.
        /// </summary>
        public SilentRunner(
            IInstallerFacade installerFacade,
            ICachingDiagnosticsClient diagnosticsClient,
            ICloseHandler closeHandler,
            IOptions options,
            ISessionStore sessionStore,
            ISilentRunnerExceptionFactory silentRunnerExceptionFactory,
            IHostConfiguration hostConfig,
            IConfirmationPreflightChecksHandler confirmationPreflightChecksHandler,
            IInstallationReporterProvider installationReporterProvider,
            IOrionCertificateProvider orionCertificateProvider,
            IRecoveryDataProvider recoveryDataProvider,
            IInstallerCredentialsEncryptingService credentialsEncryptingService,
            IMainPollerProductCatalogProvider mainPollerProductCatalogProvider,
            IDbAccessDetector dbAccessDetector,
            IInstallationSessionRepository installationSessionRepository,
            IFeaturesService featuresService,
            ICuSessionChecker cuSessionChecker,
            IOipOptInSetter oipOptInSetter,
            IInstallationConfigurator installationConfigurator,
            IProductCatalogProvider currentProductCatalogProvider,
            ILoggerFactory loggerFactory)
        {
            Require.NotNull(installerFacade, nameof(installerFacade));
            Require.NotNull(diagnosticsClient, nameof(diagnosticsClient));
            Require.NotNull(closeHandler, nameof(closeHandler));
            Require.NotNull(options, nameof(options));
            Require.NotNull(silentRunnerExceptionFactory, nameof(silentRunnerExceptionFactory));
            Require.NotNull(hostConfig, nameof(hostConfig));
            Require.NotNull(confirmationPreflightChecksHandler, nameof(confirmationPreflightChecksHandler));
            Require.NotNull(installationReporterProvider, nameof(installationReporterProvider));
            Require.NotNull(orionCertificateProvider, nameof(orionCertificateProvider));
            Require.NotNull(recoveryDataProvider, nameof(recoveryDataProvider));
            Require.NotNull(mainPollerProductCatalogProvider, nameof(mainPollerProductCatalogProvider));
            Require.NotNull(credentialsEncryptingService, nameof(credentialsEncryptingService));
            Require.NotNull(dbAccessDetector, nameof(dbAccessDetector));
            Require.NotNull(installationSessionRepository, nameof(installationSessionRepository));
            Require.NotNull(featuresService, nameof(featuresService));
            Require.NotNull(oipOptInSetter, nameof(oipOptInSetter));
            Require.NotNull(installationConfigurator, nameof(installationConfigurator));
            Require.NotNull(currentProductCatalogProvider, nameof(currentProductCatalogProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.installerFacade = installerFacade;
            this.diagnosticsClient = diagnosticsClient;
            this.closeHandler = closeHandler;
            this.options = options;
            this.silentRunnerExceptionFactory = silentRunnerExceptionFactory;
            this.hostConfig = hostConfig;
            this.confirmationPreflightChecksHandler = confirmationPreflightChecksHandler;
            this.installationReporterProvider = installationReporterProvider;
            this.orionCertificateProvider = orionCertificateProvider;
            this.recoveryDataProvider = recoveryDataProvider;
            this.credentialsEncryptingService = credentialsEncryptingService;
            this.mainPollerProductCatalogProvider = mainPollerProductCatalogProvider;
            this.featuresService = featuresService;
            this.cuSessionChecker = cuSessionChecker;
            this.oipOptInSetter = oipOptInSetter;
            this.installationConfigurator = installationConfigurator;
            this.currentProductCatalogProvider = currentProductCatalogProvider;
            logger = loggerFactory.Create(this);

            session = sessionStore.GetInstallerSession();
        }

        public int Run()
        {
            var result = 0;
            try
            {
                Console.WriteLine("Silent installation started");
                credentialsEncryptingService.EncryptCredentials();
                if (installerFacade.Session.IsFreshInstallation())
                {
                    if (options.IsAdvancedInstallMode)
                    {                        
                        installerFacade.Session.InstallationWorkflowType = InstallationWorkflow.AdvancedInstall;
                    }

                    // On a fresh install, a given server type other than main poller, or a standby
                    // main poller, triggers a certificate reinstall. A non-standby main poller, or
                    // no server type at all, keeps the existing certificate.
                    if ((options.ServerType.HasValue && options.ServerType != OrionServerType.MainPoller) || IsMainPollerStandby())
                    {
                        orionCertificateProvider.ReinstallCertificate();
                    }
                }

                // Called after the workflow type may have been changed above, because the helper
                // skips the role change for upgrades.
                SetServerRoleIfApplicable();

                mainPollerProductCatalogProvider.CheckInternetConnection();

                // When recovery is pending, configuration, feature selection, all validations,
                // preflight checks and the opt-in refresh are skipped, and the installation starts
                // directly.
                if (!recoveryDataProvider.ShouldPerformRecovery())
                {
                    installerFacade.ConfigureMainServerInstallation(InstallAndUpdateStateParameters.Default, CancellationToken.None);
                    ValidateAndAddFeatures();

                    // With a centralized upgrade session active, the catalog and chain checks,
                    // preflight checks and confirmations are skipped, but the opt-in refresh still
                    // runs.
                    if (!cuSessionChecker.IsCuSessionActive())
                    {
                        // The checks run in this order: catalog, chain, preflight, then
                        // diagnostics errors. The first one that throws stops the rest and decides
                        // the exit code.
                        ValidateProductCatalogAvailability();
                        ValidateInstallChain();
                        // Wait blocks until the preflight task ends, so the diagnostics checks
                        // below run after it. A fault in the task arrives in the catch as an
                        // AggregateException.
                        installerFacade.StartPreflightCheck().Wait();
                        ValidateDiagnosticsErrors();
                        ConfirmAllPreflightChecks();
                    }

                    oipOptInSetter.RefreshOipOptInState();
                }

                // Both waits block the calling thread. A fault in the installation reaches the
                // catch as an AggregateException that wraps the inner Wait's AggregateException.
                Task.Run(() => installerFacade.StartInstallation().Wait()).Wait();
                // An error recorded on the session without being thrown is raised here, so a
                // failed session never reaches Finish and is reported by the catch instead.
                ValidateSessionErrors();
                closeHandler.Finish();
            }
            catch (Exception e)
            {
                // A SilentRunnerException keeps its own exit code, and any other exception,
                // including task AggregateExceptions, is converted by the factory.
                var exception = e as SilentRunnerException ?? this.silentRunnerExceptionFactory.GetException(e);
                // The session's own last error report takes precedence. A report is built from the
                // converted exception only when the session has none.
                var report = session.LastErrorReport ?? new ErrorReport(exception);
                installationReporterProvider.GetReporters().ForEach(reporter => reporter.PublishGenericError(report));
                // The exit code comes from the converted exception, while the logger receives the
                // exception as it was originally caught.
                result = (int)exception.ExitCode;
                logger.Error("Exception while running silent installer", e);
            }
            return result;
        }

        /// <summary>
        /// Selects the features for the install chain: every hidden feature, plus each visible
        /// feature whose Id appears in the comma-separated AdditionalFeatures option, compared
        /// case-insensitively. For example, with A hidden, B and C visible, and the option "b,x",
        /// the result is A and B, and "x" is ignored. Entries are not trimmed, so in "A, B" the
        /// entry " B" matches no Id.
        /// </summary>
        private void ValidateAndAddFeatures()
        {
            var features = featuresService.GetFeatures().ToArrayIfNeeded();

            // With no features from the service, a scalability engine copies the features
            // installed on the main server, any other role changes nothing, and AdditionalFeatures
            // is ignored.
            if (!features.Any())
            {
                SelectFeaturesFromMainForScalabilityEngine();
                return;
            }

            var featuresFinal = features
               .Where(feature => feature.IsHidden)
               .ToList();

            if (!options.AdditionalFeatures.IsNullOrEmpty())
            {
                var featuresFromOptions = options.AdditionalFeatures
                    .Split(',');

                var additionalFeatures = features
                    .Where(feature => !feature.IsHidden && featuresFromOptions.Contains(feature.Id, StringComparer.InvariantCultureIgnoreCase));

                featuresFinal.AddRange(additionalFeatures);
            }

            if (!featuresFinal.Any())
            {
                logger.Info("There was no valid feature to add to install chain");
                return;
            }

            // Each feature is logged as Id(Name):Version, joined by commas, and only the Ids are
            // passed on for the chain recalculation.
            var featuresMergedString = string.Join(", ", featuresFinal.Select(f => string.Format("{0}({1}):{2}", f.Id, f.Name, f.Version)));
            logger.Info($"Features finally passed to install chain: {featuresMergedString}");

            var requestedFeatureIds = featuresFinal
                .Select(f => f.Id).ToArray();
            installerFacade.RecalculateChainWithFeatures(requestedFeatureIds);
        }

        private void SelectFeaturesFromMainForScalabilityEngine()
        {
            if (session.InstallationRole.IsScalabilityEngine)
            {
                installationConfigurator.SelectFeaturesInstalledOnMain();
            }
        }

        /// <summary>
        /// With no LastError nothing happens. Otherwise the error becomes an exception that Run's
        /// catch reports. For example, a message "disk full" becomes "Execution failed with disk
        /// full, exiting.".
        /// </summary>
        private void ValidateSessionErrors()
        {
            if (session.LastError != null)
            {
                if (session.LastError is AggregateException)
                {
                    // AggregateException is rethrown unchanged. Any other exception is wrapped
                    // with ExitCode.Error, so only its message survives.
                    throw session.LastError;
                }
                throw silentRunnerExceptionFactory.GetException(
                    "Execution failed with " + session.LastError.Message + ", exiting.",
                    ExitCode.Error);
            }
        }

        /// <summary>
        /// Any diagnostics error stops the run. The factory receives a predicate that tests
        /// IsCompatibilityIssue on customer issues, together with ExitCode.CompatibilityError.
        /// </summary>
        private void ValidateDiagnosticsErrors()
        {
            if (diagnosticsClient.HasErrors)
            {
                throw silentRunnerExceptionFactory.GetException<CustomerIssue>(
                    customerIssue => customerIssue.IsCompatibilityIssue,
                    ExitCode.CompatibilityError);
            }
        }

        /// <summary>
        /// Runs after the chain has been configured and adjusted for features, so an empty chain
        /// ends the run with ExitCode.Error before the preflight checks start.
        /// </summary>
        private void ValidateInstallChain()
        {
            if (!installerFacade.InstallConfigurator.InstallChain.Any())
            {
                throw silentRunnerExceptionFactory.GetException("Install chain is empty. Installation stopped.", ExitCode.Error);
            }
        }

        /// <summary>
        /// Fails only when all four conditions hold: no catalog is loaded, there is no offline
        /// executable path, there is no sub-installer path, and there is no internet connection.
        /// For example, an unloaded catalog offline but with OfflineExePath set still passes.
        /// </summary>
        private void ValidateProductCatalogAvailability()
        {
            if (!currentProductCatalogProvider.IsLoaded &&
                options.OfflineExePath.IsNullOrEmpty() &&
                options.SubInstallersPath.IsNullOrEmpty() &&
                !hostConfig.HasInternetConnection)
            {
                throw silentRunnerExceptionFactory.GetException("Error during download of product catalog.", ExitCode.Error);
            }
        }

        private bool IsMainPollerStandby()
        {
            return options.ServerType == OrionServerType.MainPoller && options.IsStandby;
        }

        /// <summary>
        /// Answers yes on the user's behalf to every cached issue of Confirmation severity. Issues
        /// that are not CustomerIssue instances are dropped by OfType.
        /// </summary>
        private void ConfirmAllPreflightChecks()
        {
            var confirmations = diagnosticsClient.CachedIssues
                .Where(x => x.Severity == IssueSeverity.Confirmation)
                .OfType<CustomerIssue>()
                .Select(x => new PreflightCheckConfirmation
                {
                    ConfirmationId = x.ConfirmationId,
                    SelectedAnswer = true
                })
                .ToArray();

            confirmationPreflightChecksHandler.SaveAnswers(confirmations);
        }

        /// <summary>
        /// Applies the role from options only when a server type is given and the workflow is not
        /// an upgrade, so an upgrade keeps its current role. The standby flag is combined with the
        /// server type.
        /// </summary>
        private void SetServerRoleIfApplicable()
        {
            if (options.ServerType != null && session.InstallationWorkflowType != InstallationWorkflow.Upgrade)
            {
                session.ChangeInstallationRole(new ServerRole(options.ServerType.Value, options.IsStandby));
            }
        }
    }
}
