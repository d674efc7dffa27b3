/*
 * Exposes the installer engine's HTTP endpoints under api/installer/engine, through which a client
 * reads and changes installation state. Each action runs its body inside HandleExecution or
 * HandleExecutionAsync from the base controller and returns an HttpResponseMessage, usually 200
 * with a serialized payload. Local work goes through the installer facade, the variable store, the
 * recovery provider and the session values provider. Work on other machines goes through a proxy
 * from swAdminInternalProxy, aimed either at the host from mainPollerHostNameProvider or at a host
 * named in the request, and disposed when its using block ends. setMainServer writes the host name
 * through the same provider that the proxy-based actions read it from, so it affects where those
 * later calls go.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders.Bundles;
using ValteMex.Administration.Installer.ErrorHandler;
using ValteMex.Administration.Installer.Models;
using ValteMex.Administration.Installer.Services;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.Installer.WebApi.Models;
using ValteMex.Administration.UpdateEngine.Features;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.Installer.WebApi
{
    /// <summary>
    /// Every Route below is relative to this prefix, so "reboot" is served at
    /// api/installer/engine/reboot.
    /// </summary>
    [RoutePrefix("api/installer/engine")]
    public class InstallEngineController : BaseApiController
    {
        private readonly IProductCatalogProvider productCatalogProvider;
        private readonly IInstallerFacade installerFacade;
        private readonly IRebootHelper rebootHelper;
        private readonly ICloseHandler closeHandler;
        /// <summary>
        /// Creates the service proxies used below; every call site wraps the proxy in a using
        /// block, so each proxy lives for one request only.
        /// </summary>
        private readonly ISwAdminInternalProxyFactoryWrapper swAdminInternalProxy;
        private readonly IBetaInstallerDetector isBetaProductInstallationDetector;
        /// <summary>
        /// Holds the host name of the main poller; the update state proxies are aimed at whatever
        /// this returns at call time.
        /// </summary>
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        private readonly IInstallerVariablesStore installerVariablesStore;
        private readonly IBlockFalconClientHandler blockFalconClientHandler;
        private readonly IOfflineBundleLinkProvider offlineBundleLinkProvider;
        private readonly IRecoveryDataProvider recoveryDataProvider;
        private readonly ICurrentOrionConfiguration currentOrionConfiguration;
        private readonly ILogger logger;
        private readonly IBundleModulesFilter bundleModulesFilter;
        /// <summary>
        /// Reads and writes the install/upgrade plan shared between StoreUpgradePlan and
        /// GetUpgradePlan.
        /// </summary>
        private readonly IInstallationSessionValuesProvider installationSessionValuesProvider;
        private readonly IEnvironmentSettingsProvider environmentSettingsProvider;
        private readonly ICentralizedUpgradeProductSelector centralizedUpgradeProductSelector;
        /// <summary>
        /// Gives the current installation session that GetUpgradePlan falls back to when no stored
        /// plan has content.
        /// </summary>
        private readonly IInstallationSessionRepository sessionRepository;

        /// <summary>
        /// Every dependency is passed to Require.NotNull before any field is assigned; the logger
        /// factory is checked like the rest but not stored, and only the logger it creates for this
        /// instance is kept.
        /// </summary>
        public InstallEngineController(
            IHttpResponseAdapter httpResponseAdapter,
            IProductCatalogProvider productCatalogProvider,
            IInstallerFacade installerFacade,
            IRebootHelper rebootHelper,
            ICloseHandler closeHandler,
            ISwAdminInternalProxyFactoryWrapper swAdminInternalProxy,
            IBetaInstallerDetector isBetaProductInstallationDetector,
            IMainPollerHostNameProvider mainPollerHostNameProvider,
            IInstallerVariablesStore installerVariablesStore,
            IBlockFalconClientHandler blockFalconClientHandler,
            IOfflineBundleLinkProvider offlineBundleLinkProvider,
            IRecoveryDataProvider recoveryDataProvider,
            ICurrentOrionConfiguration currentOrionConfiguration,
            ILoggerFactory loggerFactory,
            IBundleModulesFilter bundleModulesFilter,
            IInstallationSessionValuesProvider installationSessionValuesProvider,
            IEnvironmentSettingsProvider environmentSettingsProvider,
            ICentralizedUpgradeProductSelector centralizedUpgradeProductSelector,
            IInstallationSessionRepository sessionRepository)
                : base(httpResponseAdapter)
        {
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));
            Require.NotNull(installerFacade, nameof(installerFacade));
            Require.NotNull(rebootHelper, nameof(rebootHelper));
            Require.NotNull(closeHandler, nameof(closeHandler));
            Require.NotNull(swAdminInternalProxy, nameof(swAdminInternalProxy));
            Require.NotNull(isBetaProductInstallationDetector, nameof(isBetaProductInstallationDetector));
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));
            Require.NotNull(installerVariablesStore, nameof(installerVariablesStore));
            Require.NotNull(blockFalconClientHandler, nameof(blockFalconClientHandler));
            Require.NotNull(offlineBundleLinkProvider, nameof(offlineBundleLinkProvider));
            Require.NotNull(recoveryDataProvider, nameof(recoveryDataProvider));
            Require.NotNull(currentOrionConfiguration, nameof(currentOrionConfiguration));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(bundleModulesFilter, nameof(bundleModulesFilter));
            Require.NotNull(installationSessionValuesProvider, nameof(installationSessionValuesProvider));
            Require.NotNull(environmentSettingsProvider, nameof(environmentSettingsProvider));
            Require.NotNull(centralizedUpgradeProductSelector, nameof(centralizedUpgradeProductSelector));
            Require.NotNull(sessionRepository, nameof(sessionRepository));

            this.productCatalogProvider = productCatalogProvider;
            this.installerFacade = installerFacade;
            this.rebootHelper = rebootHelper;
            this.closeHandler = closeHandler;
            this.swAdminInternalProxy = swAdminInternalProxy;
            this.isBetaProductInstallationDetector = isBetaProductInstallationDetector;
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            this.installerVariablesStore = installerVariablesStore;
            this.blockFalconClientHandler = blockFalconClientHandler;
            this.offlineBundleLinkProvider = offlineBundleLinkProvider;
            this.recoveryDataProvider = recoveryDataProvider;
            this.currentOrionConfiguration = currentOrionConfiguration;
            this.bundleModulesFilter = bundleModulesFilter;
            this.installationSessionValuesProvider = installationSessionValuesProvider;
            this.environmentSettingsProvider = environmentSettingsProvider;
            this.centralizedUpgradeProductSelector = centralizedUpgradeProductSelector;
            this.sessionRepository = sessionRepository;
            // The logger is created for this controller instance, so entries written here are tied
            // to it.
            this.logger = loggerFactory.Create(this);
        }

        [HttpGet]
        [Route("installAndUpdateState")]
        public HttpResponseMessage GetInstallAndUpdateState()
        {
            return this.HandleExecution(() =>
            {
                // Computes the state locally with default parameters; CancellationToken.None never
                // signals, so the work runs to completion even if the client disconnects.
                var installAndUpdateState = this.installerFacade.ConfigureMainServerInstallation(InstallAndUpdateStateParameters.Default, CancellationToken.None);
                return this.Request.CreateResponse(HttpStatusCode.OK, installAndUpdateState);
            });
        }

        [HttpPost]
        [Route("installAndUpdateStateForCu")]
        public HttpResponseMessage GetInstallAndUpdateStateForCu(InstallAndUpdateStateParameters installAndUpdateStateParameters)
        {
            // Logged before HandleExecution, so the request is recorded even when the body that
            // follows fails; the parameters appear through their string form.
            this.logger.Info($"Requested install and update state for centralized upgrade: {installAndUpdateStateParameters}");
            return this.HandleExecution(() =>
            {
                // Unlike GetInstallAndUpdateState, the state is not computed here but asked of the
                // update state service on the main poller host.
                var mainCuHostname = this.mainPollerHostNameProvider.GetMainPollerHostName();
                using (var proxy = this.swAdminInternalProxy.CreateUpdateStateServiceProxy(mainCuHostname))
                {
                    return this.Request.CreateResponse(
                        HttpStatusCode.OK,
                        proxy.GetMainCuInstallAndUpdateStateWithParameters(installAndUpdateStateParameters));
                }
            });
        }

        [HttpGet]
        [Route("getApplicableUpdatesAndEvaluations")]
        public HttpResponseMessage GetApplicableUpdatesAndEvaluations()
        {
            return this.HandleExecution(() =>
            {
                // Same remote pattern: resolve the main poller host, open a proxy to it, return
                // its answer as the 200 body.
                var mainPollerHostname = this.mainPollerHostNameProvider.GetMainPollerHostName();
                using (var proxy = this.swAdminInternalProxy.CreateUpdateStateServiceProxy(mainPollerHostname))
                {
                    return this.Request.CreateResponse(HttpStatusCode.OK, proxy.GetApplicableUpdatesAndEvalutaions());
                }
            });
        }

        [HttpPost]
        [Route("selectProduct")]
        public async Task<HttpResponseMessage> SelectProductAsync(CuSelectionStateRequest product)
        {
            return await this.HandleExecutionAsync(async () =>
            {
                // The selection is checked against the main poller's current state before anything
                // is forwarded.
                var mainCuHostname = this.mainPollerHostNameProvider.GetMainPollerHostName();
                using (var proxy = this.swAdminInternalProxy.CreateUpdateStateServiceProxy(mainCuHostname))
                {
                    var installAndUpdateState = proxy.GetMainCuInstallAndUpdateState();
                    // The id match ignores case, so a requested "ABC" matches an available "abc";
                    // only ProductsAvailableToInstall is searched.
                    var productFound = installAndUpdateState.ProductsAvailableToInstall
                        .FirstOrDefault(p => p.Id.EqualsIgnoreCase(product.Product.Id));
                    // When the product is not available the unchanged state from the first call is
                    // returned with 200, so the client gets no error, only a state without the
                    // selection.
                    if (productFound != null)
                    {
                        // On a match the selection goes to the same main poller proxy, and its
                        // returned state replaces the one fetched above.
                        installAndUpdateState = await proxy.SelectProductInCuAsync(product);
                    }

                    return this.Request.CreateResponse(HttpStatusCode.OK, installAndUpdateState);
                }
            });
        }

        [HttpPost]
        [Route("selectProductInCu")]
        public async Task<HttpResponseMessage> SelectProductInCuAsync(CuSelectionStateRequest cuSelectionStateRequest)
        {
            return await this.HandleExecutionAsync(async () =>
            {
                // Unlike selectProduct, the proxy is aimed at the host named in the request and
                // the selection is forwarded without an availability check.
                using (var proxy = this.swAdminInternalProxy.CreateUpdateStateServiceProxy(cuSelectionStateRequest.CuHostName))
                {
                    var installAndUpdateState = await proxy.SelectProductInCuAsync(cuSelectionStateRequest);

                    return this.Request.CreateResponse(HttpStatusCode.OK, installAndUpdateState);
                }
            });
        }


        [HttpGet]
        [Route("productsToInstall")]
        public HttpResponseMessage ProductsToInstall()
        {
            return this.HandleExecution(() =>
            {
                // Builds a configuration whose only filled member is SelectedProducts, taken from
                // the facade's install configurator.
                var futureOrionConfiguration = new FutureOrionConfiguration()
                {
                    // return installer's selected products for prevent duplicity in webinstaller
                    SelectedProducts = this.bundleModulesFilter.FilterSubsetModules(
                    this.installerFacade.InstallConfigurator.SelectedProducts, product => product.ProductId).Where(x => (!x.ProductId.EqualsIgnoreCase("OrionPlatform") || x.DisplayVersion.Contains("HF"))).ToList(),
                };

                return this.Request.CreateResponse(HttpStatusCode.OK, futureOrionConfiguration);
            });
        }

        [HttpGet]
        [Route("configureScalabilityEngineInstallation")]
        public HttpResponseMessage ConfigureScalabilityEngineInstallation()
        {
            return this.HandleExecution(() =>
            {
                // This route and configureScalabilityEngineProducts below both call the same
                // facade method and answer 200 with an empty body.
                this.installerFacade.ConfigureScalabilityEngineProducts();
                return this.Request.CreateResponse(HttpStatusCode.OK);
            });
        }

        [HttpGet]
        [Route("configureScalabilityEngineProducts")]
        public HttpResponseMessage ConfigureScalabilityEngineProducts() =>
            this.HandleExecution(() =>
            {
                this.installerFacade.ConfigureScalabilityEngineProducts();
                return this.Request.CreateResponse(HttpStatusCode.OK);
            });

        [HttpGet]
        [Route("isInstallationRunning")]
        public HttpResponseMessage IsInstallationRunning(int processId)
        {
            // processId is a simple type, so Web API binds it from the query string; the facade's
            // answer is returned as is.
            return this.HandleExecution(() => this.Request.CreateResponse(HttpStatusCode.OK, this.installerFacade.InstallationManager.IsInstallationRunning(processId)));
        }

        [HttpGet]
        [Route("startInstallation")]
        public HttpResponseMessage StartInstallation()
        {
            // Only the Id of the task the facade returns is sent back, wrapped in
            // InstallationStatus, for later status calls.
            return this.HandleExecution(() => this.Request.CreateResponse(
                HttpStatusCode.OK,
                new InstallationStatus { TaskId = this.installerFacade.StartInstallation().Id }));
        }

        [HttpGet]
        [Route("lastError")]
        public HttpResponseMessage LastError()
        {
            // The facade supplies the whole error response object; nothing is reshaped here.
            return this.HandleExecution(() => this.Request.CreateResponse(HttpStatusCode.OK, this.installerFacade.GetLastErrorResponse()));
        }

        [HttpGet]
        [Route("productcatalogversion")]
        public HttpResponseMessage GetProductCatalogVersion()
        {
            // Returns the catalog version exactly as the provider reports it.
            return this.HandleExecution(() => this.Request.CreateResponse(HttpStatusCode.OK, this.productCatalogProvider.GetVersion()));
        }

        [HttpGet]
        [Route("installedproducts")]
        public HttpResponseMessage GetInstalledProducts()
        {
            return this.HandleExecution(() => this.Request.CreateResponse(HttpStatusCode.OK, this.installerFacade.GetInstalledProducts()));
        }

        [HttpGet]
        [Route("offlineBundleUrl")]
        public HttpResponseMessage GetOfflineBundleUrl()
        {
            // The link is produced by the provider on each request; nothing is cached in the
            // controller.
            return this.HandleExecution(() => this.Request.CreateResponse(HttpStatusCode.OK, this.offlineBundleLinkProvider.GetLink()));
        }

        [HttpGet]
        [Route("installationSettings")]
        public HttpResponseMessage GetInitialInstallationSettings()
        {
            return this.HandleExecution(() => this.Request.CreateResponse(HttpStatusCode.OK, this.installerFacade.GetInitialInstallationSettings()));
        }

        [HttpGet]
        [Route("installationPath")]
        public HttpResponseMessage GetInstallationPath()
        {
            // The install directory is read from the installer variable store before the wrapped
            // body runs; SetInstallationPath, by contrast, writes through the facade.
            var installationPath = this.installerVariablesStore.GetVariable(InstallationContextVariables.InstallDirVariableName);

            return this.HandleExecution(() => this.Request.CreateResponse(HttpStatusCode.OK, installationPath));
        }

        [HttpPost]
        [Route("installationPath")]
        public HttpResponseMessage SetInstallationPath(InstallationPathRequest request)
        {
            // The facade's result is cast to int, so the client gets the enum's number, e.g. a
            // member with underlying value 2 is sent as 2, not as its name.
            return this.HandleExecution(() => this.Request.CreateResponse(HttpStatusCode.OK, (int)this.installerFacade.SetInstallationPath(request.Path)));
        }

        [HttpPost]
        [Route("setMainServer")]
        public HttpResponseMessage SetMain(InstallationPathRequest request)
        {
            // Reuses InstallationPathRequest, whose Path carries the host name; later update state
            // proxies are aimed at this host.
            return this.HandleExecution(() =>
            {
                this.mainPollerHostNameProvider.SetMainPollerHostName(request.Path);

                return this.Request.CreateResponse(HttpStatusCode.OK);
            });
        }

        [HttpGet]
        [Route("getMainServer")]
        public HttpResponseMessage GetMainServerName(InstallationPathRequest request)
        {
            return this.HandleExecution(() =>
            {
                // Logged at debug level so the host that proxy calls will target can be traced.
                var getMainServerName = this.mainPollerHostNameProvider.GetMainPollerHostName();
                this.logger.Debug($"MainPollerHostName: {getMainServerName}");
                return this.Request.CreateResponse(HttpStatusCode.OK, getMainServerName);
            });
        }

        [HttpGet]
        [Route("getMainOrionUri")]
        public HttpResponseMessage GetMainOrionUri()
        {
            return this.HandleExecution(() =>
            {
                // This proxy is created without a host name, unlike the update state proxies
                // above.
                using (var proxy = this.swAdminInternalProxy.CreateOrionSettingsServiceProxy())
                {
                    // Only the remote call and URI parsing are inside the try; a failure creating
                    // the proxy still reaches HandleExecution.
                    try
                    {
                        var orionUri = new UriBuilder(proxy.GetPrimaryOrionWebsiteAddress()).Uri;
                        return this.Request.CreateResponse(HttpStatusCode.OK, orionUri);
                    }
                    catch (Exception ex)
                    {
                        this.logger.Error("Cannot get primary Orion website address", ex);
                        return this.Request.CreateResponse(HttpStatusCode.NotFound, string.Empty);
                    }
                }
            });
        }

        [HttpGet]
        [Route("numberOfInstalledSE")]
        public HttpResponseMessage GetNumberOfInstalledScalabilityEngines()
        {
            return this.HandleExecution(() =>
            {
                using (var proxy = this.swAdminInternalProxy.CreateOrionSettingsServiceProxy())
                {
                    var scalabilityEnginesCount = proxy.GetNumberOfInstalledScalabilityEngines();
                    // Both counts from the database are logged before the object is returned
                    // unchanged.
                    this.logger.Info($"Detected {scalabilityEnginesCount.AdditionalPollersCount} additional pollers and {scalabilityEnginesCount.FreePollersCount} free pollers in database.");

                    return this.Request.CreateResponse(HttpStatusCode.OK, scalabilityEnginesCount);
                }
            });
        }

        [HttpPost]
        [Route("reboot")]
        public HttpResponseMessage Reboot()
        {
            return this.HandleExecution(() =>
            {
                // The close handler is told about the reboot first, then the machine reboot is
                // requested; the 200 is built only after both calls return.
                this.closeHandler.Reboot();
                this.rebootHelper.RebootComputer();
                return this.Request.CreateResponse(HttpStatusCode.OK);
            });
        }

        [HttpGet]
        [Route("isBetaInstaller")]
        public HttpResponseMessage IsBetaInstaller()
        {
            // Detection runs before the wrapped body; only the response building is inside
            // HandleExecution.
            var isBeta = this.isBetaProductInstallationDetector.IsBetaInstaller();

            return this.HandleExecution(() => this.Request.CreateResponse(HttpStatusCode.OK, isBeta));
        }

        [HttpPost]
        [Route("recoveryChoice")]
        public HttpResponseMessage RecoveryChoice(RecoveryUserChoice choice)
        {
            return this.HandleExecution(() =>
            {
                // The choice is stored first in both cases; for StartRecovery true that is all
                // that happens.
                this.recoveryDataProvider.SetUserChoice(choice.StartRecovery);
                // When recovery is declined, the current configuration is refreshed so later reads
                // reflect the machine as it is rather than recovery data.
                if (!choice.StartRecovery)
                {
                    this.currentOrionConfiguration.Refresh();
                }

                return this.Request.CreateResponse(HttpStatusCode.OK);
            });
        }

        [HttpGet]
        [Route("shouldPerformRecovery")]
        public HttpResponseMessage ShouldPerformRecovery()
        {
            return this.HandleExecution(() =>
            {
                // The provider decides; the boolean is returned without further checks.
                var shouldPerformRecovery = this.recoveryDataProvider.ShouldPerformRecovery();

                return this.Request.CreateResponse(HttpStatusCode.OK, shouldPerformRecovery);
            });
        }

        [HttpPost]
        [Route("recalculate")]
        public HttpResponseMessage RecalculateFeatures(FeatureDetails[] featureList)
        {
            return this.HandleExecution(() =>
            {
                this.logger.Info("Request to recalculate chain with features");

                // Reduces the posted features to the ids that should be installed, then the facade
                // rebuilds the installation chain from them.
                var featuresToInstall = this.GetFeaturesToInstall(featureList);
                this.installerFacade.RecalculateChainWithFeatures(featuresToInstall);

                return this.OkResponse();
            });
        }

        [HttpPost]
        [Route("storeUpgradePlan")]
        public HttpResponseMessage StoreUpgradePlan(InstallAndUpgradePlan upgradePlan)
        {
            return this.HandleExecution(() =>
            {
                this.logger.Info("Request to store upgrade plan in DB for CU session");
                // Stored as posted; GetUpgradePlan reads it back through the same provider.
                this.installationSessionValuesProvider.SetInstallUpgradePlan(upgradePlan);

                return this.OkResponse();
            });
        }

        [HttpGet]
        [Route("getUpgradePlan")]
        public HttpResponseMessage GetUpgradePlan()
        {
            return this.HandleExecution(() =>
            {
                var upgradePlan = this.installationSessionValuesProvider.GetInstallUpgradePlan();

                // A plan counts as missing when it is null or when all three of its lists are null
                // or empty; in that case a fallback is tried.
                if (upgradePlan == null || (upgradePlan.ProductsToInstall.IsNullOrEmpty()
                    && upgradePlan.ProductsToUpgrade.IsNullOrEmpty()
                    && upgradePlan.Features.IsNullOrEmpty()))
                {
                    var session = this.sessionRepository.GetCurrent();

                    // The fallback needs a current session in which at least one server counts as
                    // updated for that session's type.
                    if (session != null && session.OrionServers.Any(server => server.IsServerUpdated(session.Type)))
                    {
                        // Example: with one updated server and two scalability engines whose
                        // PreInstallState is Updatable, the new plan carries those two in
                        // UpdatableServers and leaves the other lists unset.
                        var updateableScalabilityServers = session.OrionServers.Where(server => server.IsScalabilityEngine() && server.PreInstallState == OrionServerPreInstallState.Updatable).ToArray();
                        upgradePlan = new InstallAndUpgradePlan { UpdatableServers = updateableScalabilityServers };
                    }
                }

                // Without a fallback the original plan is returned, so the body can be null or an
                // empty plan.
                return this.Request.CreateResponse(HttpStatusCode.OK, upgradePlan);
            });
        }

        [HttpGet]
        [Route("getCurrentCultureInfo")]
        public HttpResponseMessage GetCurrentCultureInfo()
        {
            return this.HandleExecution(() =>
            {
                // The culture name is lowercased with invariant rules, e.g. "en-US" becomes
                // "en-us".
                var culture = this.installerFacade.Session.CurrentCultureInfo.Name.ToLowerInvariant();

                return this.Request.CreateResponse(HttpStatusCode.OK, culture);
            });
        }

        [HttpGet]
        [Route("getIsFipsEnabled")]
        public HttpResponseMessage GetIsFipsEnabled()
        {
            return this.HandleExecution(() =>
            {
                // Returns the provider's flag as the body.
                var isFipsEnabled = this.environmentSettingsProvider.IsFipsEnabled();

                return this.Request.CreateResponse(HttpStatusCode.OK, isFipsEnabled);
            });
        }

        [HttpGet]
        [Route("getAvailableLicenses")]
        public HttpResponseMessage GetAvailableLicenses()
        {
            return this.HandleExecution(() =>
            {
                using (var licenseServiceProxy = this.swAdminInternalProxy.CreateLicenseServiceProxy())
                {
                    // ToArray reads the licenses once while the proxy is open, so the three checks
                    // below don't enumerate the remote result again.
                    var licenses = licenseServiceProxy.GetAvailableLicenses().ToArray();

                    // Each flag is true when any license has the named product, compared ordinally
                    // ignoring case, and any feature whose lowercased name contains the given
                    // part. Example: product "core" with feature "AdditionalPollingEngine"
                    // lowercases to "additionalpollingengine", which contains "pollingengine", so
                    // HasLicenseForAP is true.
                    return this.OkResponse(new ServerRoleLicensesStatus
                    {
                        HasLicenseForHA = licenses.Any(lic => lic.ProductName.Equals("HA", StringComparison.OrdinalIgnoreCase) && lic.Features.Any(feature => feature.FeatureName.ToLower().Contains("hapool"))),
                        HasLicenseForAP = licenses.Any(lic => lic.ProductName.Equals("Core", StringComparison.OrdinalIgnoreCase) && lic.Features.Any(feature => feature.FeatureName.ToLower().Contains("pollingengine"))),
                        HasLicenseForAW = licenses.Any(lic => lic.ProductName.Equals("Core", StringComparison.OrdinalIgnoreCase) && lic.Features.Any(feature => feature.FeatureName.ToLower().Contains("website"))),
                    });
                }
            });
        }

        private string[] GetFeaturesToInstall(FeatureDetails[] featureList)
        {
            // Each posted feature is logged with its name, version and flags before filtering, so
            // the full request can be traced.
            foreach (var feature in featureList)
            {
                logger.Debug($"feature:{feature.Name}:{feature.Version}, isSelected:{feature.IsSelected}, isHidden:{feature.IsHidden}");
            }

            // Keeps features that are selected or hidden; a hidden feature is kept even when not
            // selected. The == true test also works for a nullable flag, where null counts as not
            // selected. Example: {a, selected}, {b, hidden}, {c, neither} gives ["a", "b"]; an
            // empty list gives an empty array.
            return featureList.Where(f => f.IsSelected == true || f.IsHidden).ToList().Select(x => x.Id).ToArray();
        }
    }
}
