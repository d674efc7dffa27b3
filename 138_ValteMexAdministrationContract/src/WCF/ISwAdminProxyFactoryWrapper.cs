/*
 * Creates the same proxy kinds as ISWAdminProxyFactory plus an admin service manager proxy, mostly
 * through parameterless methods whose target machine this contract does not state. Only the
 * service manager proxy requires a remoteMachine, while installation session and authentication
 * proxies come in both forms.
 */
using ValteMex.Administration.Contract.AdminService.WCF;

namespace ValteMex.Administration.Contract.WCF
{
    public interface ISwAdminProxyFactoryWrapper
    {
        IServiceManagerServiceProxy CreateServiceManagerProxy(string remoteMachine);
        /// <summary>
        /// The parameterless and remote-machine overloads sit side by side and are chosen by
        /// argument count.
        /// </summary>
        IInstallationSessionServiceProxy CreateInstalationSessionServiceProxy();
        IInstallationSessionServiceProxy CreateInstalationSessionServiceProxy(string remoteMachine);
        IConfigurationStatusReportServiceProxy CreateConfigurationStatusReportServiceProxy();
        IAuthenticationServiceProxy CreateAuthenticationServiceProxy();
        IAuthenticationServiceProxy CreateAuthenticationServiceProxy(string remoteMachine);
        IAdminServiceManagerServiceProxy CreateAdminServiceManagerProxy();
        IRegistrationServiceProxy CreateRegistrationServiceProxy();
        IProductsProviderServiceProxy CreateProductsProviderServiceProxy();
        ICentralizedUpgradeManagerServiceProxy CreateCentralizedUpgradeManagerServiceProxy();
        IEnvironmentSettingsProviderServiceProxy CreateEnvironmentSettingsProviderServiceProxy();
    }
}
