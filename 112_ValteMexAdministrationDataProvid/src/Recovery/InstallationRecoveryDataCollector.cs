/*
 * Gathers what is needed to resume an interrupted installation into one InstallerRecoveryData: the
 * packages from the install chain, selected products and installer variables from their stores,
 * the OIP session id, the main poller host name, and workflow type, locale and server role from
 * the installer session. The session is fetched from the session store once, in the constructor,
 * while the other sources are queried on every GetData call.
 */
using System.Linq;

using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Administration.DataProviders.Recovery
{
    public class InstallationRecoveryDataCollector: IInstallationRecoveryDataCollector
    {
        private readonly IOipClient oipClient;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;
        private readonly IInstallationSession session;
        private readonly IInstallationConfigurator installationConfigurator;
        private readonly IInstallerVariablesStore installerVariablesStore;

        public InstallationRecoveryDataCollector(
            IOipClient oipClient,
            IMainPollerHostNameProvider mainPollerHostNameProvider,
            ISessionStore sessionStore,
            IInstallationConfigurator installationConfigurator,
            IInstallerVariablesStore installerVariablesStore)
        {
            Require.NotNull(oipClient, nameof(oipClient));
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));
            Require.NotNull(sessionStore, nameof(sessionStore));
            Require.NotNull(installerVariablesStore, nameof(installerVariablesStore));
            Require.NotNull(installationConfigurator, nameof(installationConfigurator));

            this.oipClient = oipClient;
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
            this.installationConfigurator = installationConfigurator;
            this.installerVariablesStore = installerVariablesStore;
            session = sessionStore.GetInstallerSession();
        }

        /// <summary>
        /// installationItems must be non-null, since CreatePackages enumerates it;
        /// unInstallationItems is stored as given, so the default null ends up as a null
        /// UnInstallItems.
        /// </summary>
        public InstallerRecoveryData GetData(InstallChainItem[] installationItems, InstallChainItem[] unInstallationItems = null)
        {
            // Nothing here is cached; each call asks the configurator, the variables store and the
            // main poller provider again, so two calls can differ if those sources change in
            // between.
            return new InstallerRecoveryData
            {
                Packages = CreatePackages(installationItems),
                SelectedProducts = installationConfigurator.SelectedProducts.ToArrayIfNeeded(),
                OipSessionId = oipClient.SessionID,
                WorkflowType = session.InstallationWorkflowType,
                MainPollerAddress = mainPollerHostNameProvider.GetMainPollerHostName(),
                InstallerVariables = installerVariablesStore.GetAllVariables(),
                ProductsLocale = session.ProductsLocale,
                ServerType = session.InstallationRole.ServerType,
                HighAvailability = session.InstallationRole.IsHa,
                UnInstallItems = unInstallationItems
            };
        }

        /// <summary>
        /// Reduces the chain to one reference per product id and version as judged by
        /// PackageReferenceComparer: three items where two share product X 1.0 give two references.
        /// </summary>
        private static ReleaseManagement.Model.PackageReference[] CreatePackages(InstallChainItem[] installChainItems)
        {
            return installChainItems
                .Select(item => new ReleaseManagement.Model.PackageReference(item.ProductId, item.ProductVersion))
                .Distinct(new PackageReferenceComparer())
                .ToArray();
        }
    }
}
