/*
 * Creates client proxies for the administration services on a given host, each over a
 * certificate-secured NetTcp binding. Every Create method asks the endpoint helper for a URI built
 * from the host, a feature name constant and the service interface. It then passes that URI, with
 * a binding from CreateSecureNetTcpBinding, to the proxy factory. The parameterless constructor
 * reads minimum open and client timeouts from the app settings once. The bindings never drop below
 * those minimums, the helper's base values or the per-service receive and send seconds.
 */
using System;
using System.ServiceModel;

using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.ServiceManager.WCF;
using configMan = System.Configuration.ConfigurationManager;

namespace ValteMex.Administration.Contract.WCF
{
    public class SWAdminProxyFactory : ISWAdminProxyFactory
    {
        /// <summary>
        /// Each feature name becomes the path segment just before the interface name in an endpoint
        /// URI, so it has to match the path the service listens on.
        /// </summary>
        public const string AdminServiceManagerProxyFeatureName = "AdminServiceManager";
        public const string SecureAdminServiceManagerProxyFeatureName = "SecureAdminServiceManager";
        public const string ServiceManagerProxyFeatureName = "ServiceManager";
        public const string FileTransferServiceProxyFeatureName = "FileTransferService";
        public const string InstallerFileTransferServiceProxyFeatureName = "InstallerFileTransferService";
        public const string InstallationSessionServiceProxyFeatureName = "InstallationSessionService";
        public const string ConfigurationStatusReportServiceProxyFeatureName = "ConfigurationStatusReportService";
        public const string ActiveDiagnosticsProxyFeatureName = "ActiveDiagnosticsService";
        public const string DiagnosticsProxyFeatureName = "DiagnosticsService";
        public const string AuthenticationServiceFeatureName = "AuthenticationService";
        public const string RegistrationServiceProxyFeatureName = "RegistrationService";
        public const string ProductsProviderServiceProxyFeatureName = "ProductsProviderService";
        public const string CentralizedUpgradeManagerServiceProxyFeatureName = "CentralizedUpgradeManagerService";
        public const string EnvironmentSettingsProviderServiceProxyFeatureName = "EnvironmentSettingsProviderService";

        private readonly IWcfEndpointHelper wcfEndpointHelper;
        private readonly IProxyFactory proxyFactory;
        /// <summary>
        /// Both minimums can only raise binding timeouts, never lower them, because they pass
        /// through Max.
        /// </summary>
        private readonly TimeSpan wcfMinimumOpenTimeout;
        private readonly TimeSpan wcfMinimumClientTimeout;

        public SWAdminProxyFactory()
        {
            wcfEndpointHelper = new WcfEndpointHelper();
            proxyFactory = new ProxyFactory();

            var openTimeoutSetting = configMan.AppSettings["WcfMinimumOpenTimeout"];
            int openTimeoutSeconds;
            // A plain integer counts as seconds and is tried first, because TimeSpan.TryParse
            // would read "30" as 30 days; "00:02:00" fails the integer parse and gives two
            // minutes.
            if (int.TryParse(openTimeoutSetting, out openTimeoutSeconds) && openTimeoutSeconds >= 0)
            {
                wcfMinimumOpenTimeout = TimeSpan.FromSeconds(openTimeoutSeconds);
            }
            else if (TimeSpan.TryParse(openTimeoutSetting, out TimeSpan convertedOpenTimeout) && convertedOpenTimeout >= TimeSpan.Zero)
            {
                wcfMinimumOpenTimeout = convertedOpenTimeout;
            }

            else
            {
                // Reached for a missing, unparsable or negative value: "-5" parses as an int but
                // is negative, then parses as minus five days and is rejected again, so it ends
                // here with one minute.
                wcfMinimumOpenTimeout = TimeSpan.FromMinutes(1); 
            }
        
           
            var clientTimeoutSetting = configMan.AppSettings["WcfMinimumClientTimeout"];

            if (string.IsNullOrEmpty(clientTimeoutSetting))
            {
                // The second key is read only when the first is missing or empty; a first value
                // that is present but unparsable is not replaced and falls to the one-minute
                // default.
                clientTimeoutSetting = configMan.AppSettings["WcfMinimumServiceTimeout"];
            }

            int clientTimeoutSeconds;
            if (int.TryParse(clientTimeoutSetting, out clientTimeoutSeconds) && clientTimeoutSeconds >= 0)
            {
                wcfMinimumClientTimeout = TimeSpan.FromSeconds(clientTimeoutSeconds);
            }
            else if (TimeSpan.TryParse(clientTimeoutSetting, out TimeSpan convertedClientTimeout) && convertedClientTimeout >= TimeSpan.Zero)
            {
                wcfMinimumClientTimeout = convertedClientTimeout;
            }
            else
            {
                wcfMinimumClientTimeout = TimeSpan.FromMinutes(1); 
            }
        }

        public SWAdminProxyFactory(IWcfEndpointHelper wcfEndpointHelper, IProxyFactory proxyFactory)
        {
            // Both minimum timeouts keep their default of zero with this constructor, so bindings
            // get only the helper's values and the per-service values.
            this.wcfEndpointHelper = wcfEndpointHelper;
            this.proxyFactory = proxyFactory;
        }

        /// <summary>
        /// Internal, so only code in this assembly, such as the wrapper, can reach it; the URI uses
        /// the secure feature name with IAdminServiceManagerService, while the channel is typed as
        /// the proxy interface.
        /// </summary>
        internal IAdminServiceManagerServiceProxy CreateSecureAdminServiceManagerProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IAdminServiceManagerServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IAdminServiceManagerService>(remoteMachine, SecureAdminServiceManagerProxyFeatureName),
                CreateSecureNetTcpBinding(1800, 60));
        }

        /// <summary>
        /// The arguments are receive seconds and then send seconds: 1800 and 300 here.
        /// </summary>
        public IServiceManagerServiceProxy CreateServiceManagerProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IServiceManagerServiceProxy>(
                     wcfEndpointHelper.GetNetTcpEndointUri<IServiceManagerService>(remoteMachine, ServiceManagerProxyFeatureName),
                     CreateSecureNetTcpBinding(1800,300));
        }

        /// <summary>
        /// Unlike most services here, send is longer than receive: 300 seconds to receive and 1800
        /// to send.
        /// </summary>
        public IInstallationSessionServiceProxy CreateInstalationSessionServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IInstallationSessionServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IInstallationSessionService>(remoteMachine, InstallationSessionServiceProxyFeatureName),
                CreateSecureNetTcpBinding(300, 1800));
        }

        public IConfigurationStatusReportServiceProxy CreateConfigurationStatusReportServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IConfigurationStatusReportServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IConfigurationStatusReportService>(remoteMachine, ConfigurationStatusReportServiceProxyFeatureName),
                CreateSecureNetTcpBinding(300, 900));
        }

        public IAuthenticationServiceProxy CreateAuthenticationServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IAuthenticationServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IAuthenticationService>(remoteMachine, AuthenticationServiceFeatureName),
                CreateSecureNetTcpBinding(300, 60));
        }

        public IRegistrationServiceProxy CreateRegistrationServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IRegistrationServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IRegistrationService>(remoteMachine, RegistrationServiceProxyFeatureName),
                CreateSecureNetTcpBinding(300, 60));
        }

        public IProductsProviderServiceProxy CreateProductsProviderServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IProductsProviderServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IProductsProviderService>(remoteMachine, ProductsProviderServiceProxyFeatureName),
                CreateSecureNetTcpBinding(300, 60));
        }

        public ICentralizedUpgradeManagerServiceProxy CreateCentralizedUpgradeManagerServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<ICentralizedUpgradeManagerServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<ICentralizedUpgradeManagerService>(remoteMachine, CentralizedUpgradeManagerServiceProxyFeatureName),
                CreateSecureNetTcpBinding(300, 60));
        }

        public IEnvironmentSettingsProviderServiceProxy CreateEnvironmentSettingsProviderServiceProxy(string remoteMachine)
        {
            return proxyFactory.CreateProxy<IEnvironmentSettingsProviderServiceProxy>(
                wcfEndpointHelper.GetNetTcpEndointUri<IEnvironmentSettingsProviderService>(remoteMachine, EnvironmentSettingsProviderServiceProxyFeatureName),
                CreateSecureNetTcpBinding(300, 60));
        }

        private NetTcpBinding CreateSecureNetTcpBinding(int receiveTimeout = 300, int sendTimeout = 60)
        {
            var netTcpBinding = this.wcfEndpointHelper.CreateBaseBinding();
            // The open timeout is the larger of the base binding's value and the configured
            // minimum, which is one minute when both keep their defaults.
            netTcpBinding.OpenTimeout = Max(netTcpBinding.OpenTimeout, this.wcfMinimumOpenTimeout);
            TimeSpan sendTimeoutSpan = TimeSpan.FromSeconds(sendTimeout);
            TimeSpan receiveTimeoutSpan = TimeSpan.FromSeconds(receiveTimeout);
            // Send takes the largest of four values, so it is never shorter than the per-call
            // receive time; for ServiceManager with default settings, max(1 min, 1 min, 300 s,
            // 1800 s) gives 30 minutes.
            netTcpBinding.SendTimeout = Max(netTcpBinding.SendTimeout,
                Max(wcfMinimumClientTimeout,
                    Max(sendTimeoutSpan, receiveTimeoutSpan)));
            // The configured client minimum does not apply to receive; with the base of ten
            // minutes, the 300-second services keep ten minutes and 1800 raises it to 30.
            netTcpBinding.ReceiveTimeout = Max(netTcpBinding.ReceiveTimeout, receiveTimeoutSpan);
            // Transport security with certificate client credentials relies on the client
            // certificate that the default ProxyFactory attaches to its channel factory.
            netTcpBinding.Security.Mode = SecurityMode.Transport;
            netTcpBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Certificate;
            return netTcpBinding;
        }

        private static TimeSpan Max(TimeSpan left, TimeSpan right)
        {
            return left > right ? left : right;
        }
    }
}
