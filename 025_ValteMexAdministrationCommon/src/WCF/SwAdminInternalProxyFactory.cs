/*
 * Builds WCF client proxies for the internal administration services on a named machine. Each
 * Create method asks the endpoint helper for a net.tcp address for the contract type, the machine
 * and a feature name, and pairs it with a binding that CreateSecureNetTcpBinding makes from a
 * named configuration. It then hands both to the proxy factory. The parameterless constructor
 * reads timeout settings from app settings, while the two-argument constructor takes the helpers
 * and leaves those settings at default values. Every binding gets the stored minimum timeouts and
 * transport security with certificate client credentials.
 */
using System;
using System.ServiceModel;
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Contract.WCF;
using SystemWrapper.Configuration;

namespace ValteMex.Administration.Common.WCF
{
    public class SwAdminInternalProxyFactory
    {
        /// <summary>
        /// Feature names are passed with the machine name to the endpoint helper to form each
        /// service address, so changing a value changes the address requested for that proxy.
        /// </summary>
        public const string InstallerFileTransferServiceProxyFeatureName = "InstallerFileTransferService";
        public const string InstalledProductsProviderProxyFeatureName = "InstalledProductsProvider";
        public const string OrionSettingsServiceProxyFeatureName = "OrionSettingsService";
        public const string LicenseServiceProxyFeatureName = "LicenseService";
        public const string DatabaseCredentialsServiceProxyFeatureName = "DatabaseCredentialsService";
        public const string ConnectivityServiceProxyFeatureName = "ConnectivityService";
        public const string UpdateStateServiceProxyFeatureName = "UpdateStateService";
        public const string DownloadStatusReportServiceProxyFeatureName = "DownloadStatusReportService";
        public const string PreflightCheckStatusReportServiceProxyFeatureName = "PreflightCheckStatusReportService";
        public const string InstallationStatusReportServiceProxyFeatureName = "InstallationStatusReportService";
        public const string ConfigurationServiceProxyFeatureName = "ConfigurationService";
        public const string InstallationRunnerServiceProxyFeatureName = "InstallationRunnerService";
        public const string PreflightChecksServiceProxyFeatureName = "PreflightCheckService";
        public const string ActiveDiagnosticProviderServiceProxyFeatureName = "ActiveDiagnosticProviderService";
        public const string DownloadServiceProxyFeatureName = "DownloadService";
        public const string DownloadControlServiceProxyFeatureName = "DownloadControlService";
        public const string ProductCatalogProviderProxyFeatureName = "ProductCatalogProvider";
        public const string EvaluationInformationProxyFeatureName = "EvaluationInformationService";
        public const string UpgradeTerminationProxyFeatureName = "UpgradeTerminationService";
        public const string RemoteServiceManagerProxyFeatureName = "RemoteServiceManagerService";

        /// <summary>
        /// Binding configuration names handed to the endpoint helper's CreateBaseBinding; each
        /// Create method picks one of them.
        /// </summary>
        public const string DefaultNetTcpBindingConfig = "DefaultNetTcpBindingConfig";
        public const string AdminServiceManagerBindingConfig = "AdminServiceManagerBindingConfig";
        public const string InstallerNetTcpBindingConfig = "InstallerNetTcpBindingConfig";
        public const string InstalledProductsNetTcpBindingConfig = "InstalledProductsNetTcpBindingConfig";
        public const string OrionSettingsNetTcpBindingConfig = "OrionSettingsNetTcpBindingConfig";
        public const string LicenseNetTcpBindingConfig = "LicenseNetTcpBindingConfig";
        public const string DatabaseCredentialsServiceNetTcpBindingConfig = "DatabaseCredentialsServiceNetTcpBindingConfig";
        public const string ConnectivityServiceNetTcpBindingConfig = "ConnectivityServiceNetTcpBindingConfig";
        public const string UpdateStateNetTcpBindingConfig = "UpdateStateNetTcpBindingConfig";
        public const string ActiveDiagnosticProviderNetTcpBindingConfig = "ActiveDiagnosticProviderNetTcpBindingConfig";
        public const string DownloadNetTcpBindingConfig = "DownloadNetTcpBindingConfig";
        public const string DownloadControlNetTcpBindingConfig = "DownloadControlNetTcpBindingConfig";
        public const string DownloadStatusReportServiceNetTcpBindingConfig = "DownloadStatusReportServiceNetTcpBindingConfig";
        public const string PreflightCheckStatusReportServiceNetTcpBindingConfig = "PreflightCheckStatusReportServiceNetTcpBindingConfig";
        public const string InstallationStatusReportServiceNetTcpBindingConfig = "InstallationStatusReportServiceNetTcpBindingConfig";
        public const string ConfigurationServiceNetTcpBindingConfig = "ConfigurationServiceNetTcpBindingConfig";
        public const string PreflightChecksNetTcpBindingConfig = "PreflightChecksNetTcpBindingConfig";
        public const string ProductCatalogNetTcpBindingConfig = "ProductCatalogNetTcpBindingConfig";
        public const string EvaluationInformationServiceNetTcpBindingConfig = "EvaluationInformationServiceNetTcpBindingConfig";
        public const string UpgradeTerminationServiceNetTcpBindingConfig = "UpgradeTerminationServiceNetTcpBindingConfig";
        public const string RemoteServiceManagerServiceNetTcpBindingConfig = "RemoteServiceManagerServiceNetTcpBindingConfig";
        
        /// <summary>
        /// Seconds used as both the send and receive floor for the update state proxy. It is 300
        /// when the setting is missing or not an integer, and 0 after the two-argument constructor.
        /// </summary>
        private readonly int updateStateServiceProxyTimeout;
        /// <summary>
        /// Floors for every binding's open timeout and, in the next field, its send timeout.
        /// </summary>
        private readonly TimeSpan wcfMinimumOpenTimeout;
        private readonly TimeSpan wcfMinimumClientTimeout;

        private readonly IWcfEndpointHelper wcfEndpointHelper;
        private readonly IProxyFactory proxyFactory;

        /// <summary>
        /// Creates its own endpoint helper and proxy factory and resolves the three timeout
        /// settings once; they are stored in readonly fields and are not re-read later.
        /// </summary>
        public SwAdminInternalProxyFactory()
        {
            this.wcfEndpointHelper = new WcfEndpointHelper();
            this.proxyFactory = new ProxyFactory();

            // All three settings come from appSettings through this configuration manager wrapper.
            var configurationManager = new ConfigurationManagerWrap();
            var updateStateTimeoutString = configurationManager.AppSettings["UpdateStateServiceProxyTimeoutSeconds"];
            // A negative integer is accepted here but has no effect later. Max then keeps the
            // binding's own receive timeout, and for send it keeps the client minimum.
            if (updateStateTimeoutString == null || !int.TryParse(updateStateTimeoutString, out updateStateServiceProxyTimeout))
            {
                // Example: "600" gives 600 seconds, while "ten" or an absent key gives 300.
                updateStateServiceProxyTimeout = 300;
            }

            var wcfMinimumOpenTimeoutString = configurationManager.AppSettings["WcfMinimumOpenTimeout"];
            // The integer form is tried first because TimeSpan.TryParse reads a bare number as
            // days, so "30" gives 30 seconds here rather than 30 days. A null setting fails both
            // parses, and a negative value in either form falls through to the default.
            if (int.TryParse(wcfMinimumOpenTimeoutString, out int wcfMinimumOpenTimeoutSeconds) && wcfMinimumOpenTimeoutSeconds >= 0)
            {
                wcfMinimumOpenTimeout = TimeSpan.FromSeconds(wcfMinimumOpenTimeoutSeconds);
            }
            else if (TimeSpan.TryParse(wcfMinimumOpenTimeoutString, out TimeSpan wcfMinimumOpenTimeoutTimeSpan) && wcfMinimumOpenTimeoutTimeSpan >= TimeSpan.Zero)
            {
                wcfMinimumOpenTimeout = wcfMinimumOpenTimeoutTimeSpan;
            }
            else
            {
                // Missing, unparsable or negative settings give one minute.
                wcfMinimumOpenTimeout = TimeSpan.FromMinutes(1);
            }

            var wcfMinimumClientTimeoutString = configurationManager.AppSettings["WcfMinimumClientTimeout"];
            // WcfMinimumServiceTimeout is read only when WcfMinimumClientTimeout is missing or
            // empty. A client setting that is present but unparsable goes straight to the
            // ten-minute default without consulting the other key.
            if (string.IsNullOrEmpty(wcfMinimumClientTimeoutString))
            {
                wcfMinimumClientTimeoutString = configurationManager.AppSettings["WcfMinimumServiceTimeout"];
            }

            // Same order as for the open timeout: whole seconds first, then TimeSpan text, with
            // negatives rejected.
            if (int.TryParse(wcfMinimumClientTimeoutString, out int wcfMinimumClientTimeoutSeconds) && wcfMinimumClientTimeoutSeconds >= 0)
            {
                wcfMinimumClientTimeout = TimeSpan.FromSeconds(wcfMinimumClientTimeoutSeconds);
            }
            else if (TimeSpan.TryParse(wcfMinimumClientTimeoutString, out TimeSpan wcfMinimumClientTimeoutTimeSpan) && wcfMinimumClientTimeoutTimeSpan >= TimeSpan.Zero)
            {
                wcfMinimumClientTimeout = wcfMinimumClientTimeoutTimeSpan;
            }
            else
            {
                // Missing, unparsable or negative values give ten minutes.
                wcfMinimumClientTimeout = TimeSpan.FromMinutes(10);
            }
        }

        /// <summary>
        /// No settings are read here, so the update state timeout is 0 and both minimums are
        /// TimeSpan.Zero. As a result, each binding keeps the open, send and receive timeouts from
        /// its configuration.
        /// </summary>
        public SwAdminInternalProxyFactory(IWcfEndpointHelper wcfEndpointHelper, IProxyFactory proxyFactory)
        {
            this.wcfEndpointHelper = wcfEndpointHelper;
            this.proxyFactory = proxyFactory;
        }

        public IFileTransferServiceProxy CreateInstallerFileTransferServiceProxy(string remoteMachine)
        {
            // Every Create method follows this pattern, differing only in contract type, feature
            // name and binding configuration. The endpoint and binding are requested on every call
            // and not cached here.
            return proxyFactory.CreateProxy<IFileTransferServiceProxy>(wcfEndpointHelper.GetNetTcpEndointUri<IFileTransferService>(remoteMachine, InstallerFileTransferServiceProxyFeatureName), CreateSecureNetTcpBinding(InstallerNetTcpBindingConfig));
        }

        public IInstalledProductsProviderServiceProxy CreateInstalledProductsProviderServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IInstalledProductsProviderServiceProxy>(wcfEndpointHelper.GetNetTcpEndointUri<IInstalledProductsProviderService>(remoteMachine, InstalledProductsProviderProxyFeatureName), CreateSecureNetTcpBinding(InstalledProductsNetTcpBindingConfig));
        }

        public IOrionSettingsServiceProxy CreateOrionSettingsServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IOrionSettingsServiceProxy>(wcfEndpointHelper.GetNetTcpEndointUri<IOrionSettingsService>(remoteMachine, OrionSettingsServiceProxyFeatureName), CreateSecureNetTcpBinding(OrionSettingsNetTcpBindingConfig));
        }

        public ILicenseServiceProxy CreateLicenseServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<ILicenseServiceProxy>(wcfEndpointHelper.GetNetTcpEndointUri<ILicenseService>(remoteMachine, LicenseServiceProxyFeatureName), CreateSecureNetTcpBinding(LicenseNetTcpBindingConfig));
        }

        public IDatabaseCredentialsServiceProxy CreateDatabaseCredentialsServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IDatabaseCredentialsServiceProxy>(wcfEndpointHelper.GetNetTcpEndointUri<IDatabaseCredentialsService>(remoteMachine, DatabaseCredentialsServiceProxyFeatureName), CreateSecureNetTcpBinding(DatabaseCredentialsServiceNetTcpBindingConfig));
        }

        public IConnectivityServiceProxy CreateConnectivityServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IConnectivityServiceProxy>(wcfEndpointHelper.GetNetTcpEndointUri<IConnectivityService>(remoteMachine, ConnectivityServiceProxyFeatureName), CreateSecureNetTcpBinding(ConnectivityServiceNetTcpBindingConfig));
        }

        public IUpdateStateServiceProxy CreateUpdateStateServiceProxy(string remoteMachine)
        {
            // This is the only proxy given explicit per-call timeouts. With the default 300
            // seconds and the ten-minute client minimum, receive becomes at least five minutes and
            // send at least ten minutes, and larger configured values are kept.
            return proxyFactory.CreateProxy<IUpdateStateServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IUpdateStateService>(remoteMachine, UpdateStateServiceProxyFeatureName),
                CreateSecureNetTcpBinding(UpdateStateNetTcpBindingConfig, updateStateServiceProxyTimeout, updateStateServiceProxyTimeout));
        }

        /// <summary>
        /// This and the remaining proxies pass no per-call timeouts, so only the open and send
        /// minimums can raise their configured values.
        /// </summary>
        public IDownloadStatusReportServiceProxy CreateDownloadStatusReportServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IDownloadStatusReportServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IDownloadStatusReportService>(remoteMachine, DownloadStatusReportServiceProxyFeatureName),
                CreateSecureNetTcpBinding(DownloadStatusReportServiceNetTcpBindingConfig));
        }

        public IPreflightCheckStatusReportServiceProxy CreatePreflightCheckStatusReportServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IPreflightCheckStatusReportServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IPreflightCheckStatusReportService>(remoteMachine, PreflightCheckStatusReportServiceProxyFeatureName),
                CreateSecureNetTcpBinding(PreflightCheckStatusReportServiceNetTcpBindingConfig));
        }

        public IInstallationStatusReportServiceProxy CreateInstallationStatusReportServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IInstallationStatusReportServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IInstallationStatusReportService>(remoteMachine, InstallationStatusReportServiceProxyFeatureName),
                CreateSecureNetTcpBinding(InstallationStatusReportServiceNetTcpBindingConfig));
        }

        public IConfigurationServiceProxy CreateConfigurationServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IConfigurationServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IConfigurationService>(remoteMachine, ConfigurationServiceProxyFeatureName),
                CreateSecureNetTcpBinding(ConfigurationServiceNetTcpBindingConfig));
        }

        public IInstallationRunnerServiceProxy CreateInstallationRunnerServiceProxy(string remoteMachine)
        {
            // Uses DefaultNetTcpBindingConfig rather than a configuration named after this
            // service.
            return proxyFactory.CreateProxy<IInstallationRunnerServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IInstallationRunnerService>(remoteMachine, InstallationRunnerServiceProxyFeatureName),
                CreateSecureNetTcpBinding(DefaultNetTcpBindingConfig));
        }

        public IPreflightCheckServiceProxy CreatePreflightCheckServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IPreflightCheckServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IPreflightCheckService>(remoteMachine, PreflightChecksServiceProxyFeatureName),
                CreateSecureNetTcpBinding(PreflightChecksNetTcpBindingConfig));
        }

        public IActiveDiagnosticProviderServiceProxy CreateActiveDiagnosticsFileProviderServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IActiveDiagnosticProviderServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IActiveDiagnosticProviderService>(remoteMachine, ActiveDiagnosticProviderServiceProxyFeatureName),
                CreateSecureNetTcpBinding(ActiveDiagnosticProviderNetTcpBindingConfig));
        }

        public IDownloadServiceProxy CreateDownloadServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IDownloadServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IDownloadService>(remoteMachine, DownloadServiceProxyFeatureName),
                CreateSecureNetTcpBinding(DownloadNetTcpBindingConfig));
        }

        public IDownloadControlServiceProxy CreateDownloadControlServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IDownloadControlServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IDownloadControlService>(remoteMachine, DownloadControlServiceProxyFeatureName),
                CreateSecureNetTcpBinding(DownloadControlNetTcpBindingConfig));
        }

        public IProductCatalogProviderServiceProxy CreateProductCatalogProviderServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IProductCatalogProviderServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IProductCatalogProviderService>(remoteMachine, ProductCatalogProviderProxyFeatureName),
                CreateSecureNetTcpBinding(ProductCatalogNetTcpBindingConfig));
        }

        public IEvaluationInformationServiceProxy CreateEvaluationInformationServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IEvaluationInformationServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IEvaluationInformationService>(remoteMachine, EvaluationInformationProxyFeatureName),
                CreateSecureNetTcpBinding(EvaluationInformationServiceNetTcpBindingConfig));
        }

        public IUpgradeTerminationServiceProxy CreateUpgradeTerminationServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IUpgradeTerminationServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IUpgradeTerminationService>(remoteMachine, UpgradeTerminationProxyFeatureName),
                CreateSecureNetTcpBinding(UpgradeTerminationServiceNetTcpBindingConfig));
        }

        public IRemoteServiceManagerServiceProxy CreateRemoteServiceManagerProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IRemoteServiceManagerServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IRemoteServiceManagerService>(remoteMachine, RemoteServiceManagerProxyFeatureName),
                CreateSecureNetTcpBinding(RemoteServiceManagerServiceNetTcpBindingConfig));
        }

        /// <summary>
        /// A zero receiveTimeout or sendTimeout means no per-call floor. The receive timeout then
        /// stays as configured, while send is still raised to wcfMinimumClientTimeout.
        /// </summary>
        private NetTcpBinding CreateSecureNetTcpBinding(string bindingName, int receiveTimeout = 0, int sendTimeout = 0)
        {
            var secureBinding = wcfEndpointHelper.CreateBaseBinding(bindingName);
            // Example: a configured open timeout of 30 seconds with the one-minute minimum becomes
            // one minute, while a configured five minutes stays five minutes.
            secureBinding.OpenTimeout = Max(secureBinding.OpenTimeout, wcfMinimumOpenTimeout);
            // Send takes the largest of the configured value, the client minimum and the per-call
            // seconds.
            secureBinding.SendTimeout = Max(secureBinding.SendTimeout, Max(wcfMinimumClientTimeout, TimeSpan.FromSeconds(sendTimeout)));
            secureBinding.ReceiveTimeout = Max(secureBinding.ReceiveTimeout, TimeSpan.FromSeconds(receiveTimeout));

            // Security is never left off or message-only. None becomes Transport and Message
            // becomes TransportWithMessageCredential, while Transport and
            // TransportWithMessageCredential are kept as they are.
            if (secureBinding.Security.Mode == SecurityMode.None)
            {
                secureBinding.Security.Mode = SecurityMode.Transport;
            }
            else if (secureBinding.Security.Mode == SecurityMode.Message)
            {
                secureBinding.Security.Mode = SecurityMode.TransportWithMessageCredential;
            }

            // Applied after the mode change, so every returned binding authenticates the client
            // with a certificate at the transport level, whatever credential type its
            // configuration named.
            secureBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Certificate;

            return secureBinding;
        }

        /// <summary>
        /// Returns the larger of two spans, so the timeouts above are only ever raised, never
        /// lowered.
        /// </summary>
        private static TimeSpan Max(TimeSpan left, TimeSpan right) => left > right ? left : right;
    }
}
