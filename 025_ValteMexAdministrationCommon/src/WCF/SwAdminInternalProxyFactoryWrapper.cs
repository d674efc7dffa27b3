/*
 * Wraps SwAdminInternalProxyFactory so callers need not name the target machine for services on
 * the main poller. Those methods ask the host name provider on every call and pass the answer on,
 * so a change in the provider's answer applies to the next proxy created. Methods that take
 * remoteMachine pass it straight through to the factory, and the installed products proxy accepts
 * either form. The wrapped factory is built with its parameterless constructor, so timeouts come
 * from app settings.
 */
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.WCF
{
    public class SwAdminInternalProxyFactoryWrapper : ISwAdminInternalProxyFactoryWrapper
    {
        /// <summary>
        /// Created once per wrapper, so all proxies from this wrapper share the timeout settings
        /// read at its construction.
        /// </summary>
        private readonly SwAdminInternalProxyFactory factory;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;

        /// <summary>
        /// Only the host name provider is checked, and building the factory here reads the timeout
        /// settings immediately.
        /// </summary>
        public SwAdminInternalProxyFactoryWrapper(IMainPollerHostNameProvider mainPollerHostNameProvider)
        {
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));

            this.factory = new SwAdminInternalProxyFactory();
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
        }

        /// <summary>
        /// Main poller proxies look the host up each time instead of caching it. An exception from
        /// the provider reaches the caller, and no proxy is created.
        /// </summary>
        public IFileTransferServiceProxy CreateInstallerFileTransferServiceProxy()
        {
            var mainPollerHost = this.mainPollerHostNameProvider.GetMainPollerHostName();
            return this.factory.CreateInstallerFileTransferServiceProxy(mainPollerHost);
        }

        public IOrionSettingsServiceProxy CreateOrionSettingsServiceProxy()
        {
            var mainPollerHost = this.mainPollerHostNameProvider.GetMainPollerHostName();
            return this.factory.CreateOrionSettingsServiceProxy(mainPollerHost);
        }

        public ILicenseServiceProxy CreateLicenseServiceProxy()
        {
            var mainPollerHost = this.mainPollerHostNameProvider.GetMainPollerHostName();
            return this.factory.CreateLicenseServiceProxy(mainPollerHost);
        }

        public IDatabaseCredentialsServiceProxy CreateDatabaseCredentialsServiceProxy()
        {
            var mainPollerHost = this.mainPollerHostNameProvider.GetMainPollerHostName();
            return this.factory.CreateDatabaseCredentialsServiceProxy(mainPollerHost);
        }

        public IConnectivityServiceProxy CreateConnectivityServiceProxy()
        {
            var mainPollerHost = this.mainPollerHostNameProvider.GetMainPollerHostName();
            return this.factory.CreateConnectivityServiceProxy(mainPollerHost);
        }

        /// <summary>
        /// Update state, configuration, installation runner, preflight check, diagnostics,
        /// download, upgrade termination and remote service manager proxies target whatever machine
        /// the caller names, with no host lookup.
        /// </summary>
        public IUpdateStateServiceProxy CreateUpdateStateServiceProxy(string remoteMachine)
        {
            return this.factory.CreateUpdateStateServiceProxy(remoteMachine);
        }

        /// <summary>
        /// The three status report proxies and the download control proxy always target the main
        /// poller.
        /// </summary>
        public IDownloadStatusReportServiceProxy CreateDownloadStatusReportServiceProxy()
        {
            return this.factory.CreateDownloadStatusReportServiceProxy(this.mainPollerHostNameProvider.GetMainPollerHostName());
        }

        public IPreflightCheckStatusReportServiceProxy CreatePreflightCheckStatusReportServiceProxy()
        {
            return this.factory.CreatePreflightCheckStatusReportServiceProxy(this.mainPollerHostNameProvider.GetMainPollerHostName());
        }

        public IInstallationStatusReportServiceProxy CreateInstallationStatusReportServiceProxy()
        {
            return this.factory.CreateInstallationStatusReportServiceProxy(this.mainPollerHostNameProvider.GetMainPollerHostName());
        }

        public IConfigurationServiceProxy CreateConfigurationServiceProxy(string remoteMachine)
        {
            return this.factory.CreateConfigurationServiceProxy(remoteMachine);
        }

        public IInstallationRunnerServiceProxy CreateInstallationRunnerServiceProxy(string remoteMachine)
        {
            return this.factory.CreateInstallationRunnerServiceProxy(remoteMachine);
        }

        public IPreflightCheckServiceProxy CreatePreflightCheckServiceProxy(string remoteMachine)
        {
            return this.factory.CreatePreflightCheckServiceProxy(remoteMachine);
        }

        public IActiveDiagnosticProviderServiceProxy CreateActiveDiagnosticsFileProviderServiceProxy(string remoteMachine)
        {
            return this.factory.CreateActiveDiagnosticsFileProviderServiceProxy(remoteMachine);
        }

        /// <summary>
        /// Download targets a caller-named machine, while download control below is fixed to the
        /// main poller.
        /// </summary>
        public IDownloadServiceProxy CreateDownloadServiceProxy(string remoteMachine)
        {
            return this.factory.CreateDownloadServiceProxy(remoteMachine);
        }

        public IDownloadControlServiceProxy CreateDownloadControlServiceProxy()
        {
            return this.factory.CreateDownloadControlServiceProxy(this.mainPollerHostNameProvider.GetMainPollerHostName());
        }

        /// <summary>
        /// Product catalog and evaluation information proxies go to the main poller, like the
        /// settings, license, credentials and connectivity proxies above.
        /// </summary>
        public IProductCatalogProviderServiceProxy CreateProductCatalogProviderServiceProxy()
        {
            var mainPollerHost = this.mainPollerHostNameProvider.GetMainPollerHostName();
            return this.factory.CreateProductCatalogProviderServiceProxy(mainPollerHost);
        }

        public IEvaluationInformationServiceProxy CreateEvaluationInformationServiceProxy()
        {
            var mainPollerHost = this.mainPollerHostNameProvider.GetMainPollerHostName();
            return this.factory.CreateEvaluationInformationServiceProxy(mainPollerHost);
        }

        /// <summary>
        /// Null and an empty string both mean the main poller; any other value, including
        /// whitespace, is used as given.
        /// </summary>
        public IInstalledProductsProviderServiceProxy CreateInstalledProductsProviderServiceProxy(string remoteMachine = null)
        {
            if (string.IsNullOrEmpty(remoteMachine))
            {
                remoteMachine = mainPollerHostNameProvider.GetMainPollerHostName();
            }

            return factory.CreateInstalledProductsProviderServiceProxy(remoteMachine);
        }

        public IUpgradeTerminationServiceProxy CreateUpgradeTerminationServiceProxy(string remoteMachine)
        {
            return factory.CreateUpgradeTerminationServiceProxy(remoteMachine);
        }

        public IRemoteServiceManagerServiceProxy CreateRemoteServiceManagerProxy(string remoteMachine)
        {
            return factory.CreateRemoteServiceManagerProxy(remoteMachine);
        }
    }
}
