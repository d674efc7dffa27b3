/*
 * Creates client proxies for the admin services, each aimed at the machine named by remoteMachine.
 * There is one factory method per proxy type, and no admin service manager proxy is among them.
 */
using ValteMex.Administration.Contract.AdminService.WCF;

namespace ValteMex.Administration.Contract.WCF
{
    public interface ISWAdminProxyFactory
    {
        IServiceManagerServiceProxy CreateServiceManagerProxy(string remoteMachine);
        /// <summary>
        /// The method name is spelled Instalation as it stands, and implementers must match it
        /// exactly.
        /// </summary>
        IInstallationSessionServiceProxy CreateInstalationSessionServiceProxy(string remoteMachine);
        IConfigurationStatusReportServiceProxy CreateConfigurationStatusReportServiceProxy(string remoteMachine);
        IAuthenticationServiceProxy CreateAuthenticationServiceProxy(string remoteMachine);
        IRegistrationServiceProxy CreateRegistrationServiceProxy(string remoteMachine);
        IProductsProviderServiceProxy CreateProductsProviderServiceProxy(string remoteMachine);
        ICentralizedUpgradeManagerServiceProxy CreateCentralizedUpgradeManagerServiceProxy(string remoteMachine);
        IEnvironmentSettingsProviderServiceProxy CreateEnvironmentSettingsProviderServiceProxy(string remoteMachine);
    }
}
