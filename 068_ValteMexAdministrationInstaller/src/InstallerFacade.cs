#region

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Valtemex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Installer.Utils;
using ValteMex.Administration.Installer.WebApi.Models;

#endregion

namespace ValteMex.Administration.Installer
{
    /// <summary>
    /// Runs each installer step over the session, the configurator of the install chain, the
    /// install-and-update state, the preflight checks and the installation manager.
    /// </summary>
    public class InstallerFacade : IInstallerFacade
    {
        private readonly IInstallAndUpdateStateProvider installAndUpdateStateProvider;
        private readonly IDiagnosticsManager diagnosticsManager;
        private readonly IInstallPathValidatorProvider installPathValidatorProvider;
        private readonly IInstallerVariablesStore installerVariablesStore;
        private readonly ICentralizedUpgradeProductSelector centralizedUpgradeProductSelector;
        private readonly IOipHandler oipHandler;
        private readonly ILogger logger;

        public InstallerFacade(
            IInstallationConfigurator installConfigurator,
            IInstallationManager installationManager,
            IInstallationSession session,
            IInstallAndUpdateStateProvider installAndUpdateStateProvider,
            IDiagnosticsManager diagnosticsManager,
            IInstallPathValidatorProvider installPathValidatorProvider,
            IInstallerVariablesStore installerVariablesStore,
            ICentralizedUpgradeProductSelector centralizedUpgradeProductSelector,
            IOipHandler oipHandler,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(installConfigurator, nameof(installConfigurator));
            Require.NotNull(installationManager, nameof(installationManager));
            Require.NotNull(session, nameof(session));
            Require.NotNull(installAndUpdateStateProvider, nameof(installAndUpdateStateProvider));
            Require.NotNull(diagnosticsManager, nameof(diagnosticsManager));
            Require.NotNull(installPathValidatorProvider, nameof(installPathValidatorProvider));
            Require.NotNull(installerVariablesStore, nameof(installerVariablesStore));
            Require.NotNull(centralizedUpgradeProductSelector, nameof(centralizedUpgradeProductSelector));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.InstallConfigurator = installConfigurator;
            this.InstallationManager = installationManager;
            this.Session = session;
            this.installAndUpdateStateProvider = installAndUpdateStateProvider;
            this.diagnosticsManager = diagnosticsManager;
            this.installPathValidatorProvider = installPathValidatorProvider;
            this.installerVariablesStore = installerVariablesStore;
            this.centralizedUpgradeProductSelector = centralizedUpgradeProductSelector;
            this.oipHandler = oipHandler;
            this.logger = loggerFactory(GetType());
        }

        public IInstallationConfigurator InstallConfigurator { get; }

        public IInstallationManager InstallationManager { get; }

        public IInstallationSession Session { get; }

        public InstallationSettings GetInitialInstallationSettings()
        {
            return new InstallationSettings
            {
                SelectedProductLocale = this.Session.ProductsLocale,
                PreFlightReportDefaultPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                AvailableProductLanguages = new ProductLanguageData[0]
            };
        }

        public async Task<InstallAndUpdateState> SelectProductAsync(CuSelectionStateRequest cuSelectionStateRequest, bool isCentralizedUpgrade)
        {
            Require.NotNull(cuSelectionStateRequest, nameof(cuSelectionStateRequest));

            var product = cuSelectionStateRequest.Product;
            if (product != null)
            {
                if (product.Selected)
                {
                    this.InstallConfigurator.SelectProducts(new SelectedProduct(product.Id, product.Version, product.Name, product.ProductToUpdate));
                }
                else
                {
                    this.InstallConfigurator.RemoveProductSelection(product.Id);
                }
            }

            var state = await this.installAndUpdateStateProvider.CalculateInstallAndUpdateStateAsync(
                new InstallAndUpdateStateParameters { UpdateMode = cuSelectionStateRequest.UpdateMode }, CancellationToken.None);

            // In a centralized upgrade the selection becomes the main poller's target products.
            if (isCentralizedUpgrade)
            {
                this.centralizedUpgradeProductSelector.SetSelectedProductsAsMainPollerTargetProduct(state);
            }

            return state;
        }

        public void RecalculateChainWithFeatures(string[] features)
        {
            this.InstallConfigurator.RecalculateChainWithFeatures(features);
        }

        public InstalledProduct[] GetInstalledProducts()
        {
            return this.installAndUpdateStateProvider
                .CalculateInstallAndUpdateState(InstallAndUpdateStateParameters.Default, CancellationToken.None)
                .InstalledProducts;
        }

        public InstallPathValidatorResult SetInstallationPath(string path)
        {
            var result = this.installPathValidatorProvider.GetForPath(path).Validate();
            if (result == InstallPathValidatorResult.Valid)
            {
                this.installerVariablesStore.SetVariable(InstallationContextVariables.InstallDirVariableName, path);
            }

            return result;
        }

        public IObservable<DiagnosticsProgress> StartPreflightCheck()
        {
            return this.diagnosticsManager.StartPreflightCheck(new InstallChainModel { InstallChain = this.InstallConfigurator.InstallChain });
        }

        public Task StartInstallation()
        {
            return this.InstallationManager.StartInstallation(
                this.InstallConfigurator.InstallChain.ToList(),
                (exception, errorReport) =>
                {
                    this.logger.Error("Installation failed", exception);
                    this.Session.LastError = exception;
                    this.Session.LastErrorReport = errorReport;
                });
        }

        public LastErrorResponse GetLastErrorResponse()
        {
            var lastError = this.Session.LastError;
            return new LastErrorResponse
            {
                ErrorMessage = this.Session.LastErrorReport?.ErrorMessage ?? lastError?.Message,
                ErrorOptions = new[] { this.Session.LastErrorReport?.Suggestion }.Where(s => !string.IsNullOrEmpty(s)).ToArray(),
                Products = new InstalledProduct[0]
            };
        }

        public InstallAndUpdateState ConfigureMainServerInstallation(InstallAndUpdateStateParameters parameters, CancellationToken token)
        {
            return this.installAndUpdateStateProvider.CalculateInstallAndUpdateState(parameters, token);
        }

        public void ConfigureScalabilityEngineInstallation()
        {
            this.Session.ChangeInstallationRole(new ServerRole(OrionServerType.AdditionalPoller, false));
            this.ReportInstallationType(this.Session.InstallationRole);
        }

        public void ConfigureScalabilityEngineProducts()
        {
            // A scalability engine installs the features its main poller has.
            this.InstallConfigurator.SelectFeaturesInstalledOnMain();
        }

        public void ReportInstallationType(ServerRole role)
        {
            this.logger.Info($"Installation type: {role.ServerType}, HA: {role.IsHa}");
            this.oipHandler.SendEvent(OipStrings.InstallationType, role.ServerType.ToString());
        }

        public ApplicableUpdatesAndEvaluations GetApplicableUpdatesAndEvaluations()
        {
            return this.installAndUpdateStateProvider.CalculateApplicableUpdatesAndEvaluations();
        }
    }
}
