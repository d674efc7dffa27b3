/*
 * Adapts SWAdminProxyFactory to two wrapper interfaces and adds parameterless overloads that
 * target the host returned by the main poller host name provider. Each parameterless call asks the
 * provider again, so a change in its answer takes effect on the next proxy. The overloads that
 * take a host name pass it straight through to the factory.
 */
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Contract.WCF
{

    public class SwAdminProxyFactoryWrapper : ISwAdminProxyFactoryWrapper, IAdminServiceManagerProxyFactoryWrapper
    {
        /// <summary>
        /// Created in the constructor through the parameterless SWAdminProxyFactory constructor, so
        /// the timeout app settings are read once for each wrapper instance.
        /// </summary>
        private readonly SWAdminProxyFactory factory;
        private readonly IMainPollerHostNameProvider mainPollerHostNameProvider;

        public SwAdminProxyFactoryWrapper(IMainPollerHostNameProvider mainPollerHostNameProvider)
        {
            // A null provider throws ArgumentNullException at construction instead of at the first
            // parameterless call.
            Require.NotNull(mainPollerHostNameProvider, nameof(mainPollerHostNameProvider));

            factory = new SWAdminProxyFactory();
            this.mainPollerHostNameProvider = mainPollerHostNameProvider;
        }

        public IAdminServiceManagerServiceProxy CreateAdminServiceManagerProxy()
        {
            // Goes through the internal secure method, which only code in this assembly can call.
            return factory.CreateSecureAdminServiceManagerProxy(mainPollerHostNameProvider.GetMainPollerHostName());
        }

        public IAdminServiceManagerServiceProxy CreateAdminServiceManagerProxy(string remoteMachine)
        {
            return factory.CreateSecureAdminServiceManagerProxy(remoteMachine);
        }

        public IServiceManagerServiceProxy CreateServiceManagerProxy(string remoteMachine)
        {
            return factory.CreateServiceManagerProxy(remoteMachine);
        }

        public IInstallationSessionServiceProxy CreateInstalationSessionServiceProxy()
        {
            // Delegates to the overload that takes a host rather than to the factory, so both
            // paths share one call.
            return CreateInstalationSessionServiceProxy(mainPollerHostNameProvider.GetMainPollerHostName());
        }

        public IInstallationSessionServiceProxy CreateInstalationSessionServiceProxy(string remoteMachine)
        {
            return factory.CreateInstalationSessionServiceProxy(remoteMachine);
        }

        public IConfigurationStatusReportServiceProxy CreateConfigurationStatusReportServiceProxy()
        {
            // This wrapper has no overload taking a host for this service, so the provider's host
            // is the only target.
            return factory.CreateConfigurationStatusReportServiceProxy(mainPollerHostNameProvider.GetMainPollerHostName());
        }

        public IAuthenticationServiceProxy CreateAuthenticationServiceProxy()
        {
            return factory.CreateAuthenticationServiceProxy(mainPollerHostNameProvider.GetMainPollerHostName());
        }

        public IAuthenticationServiceProxy CreateAuthenticationServiceProxy(string remoteMachine)
        {
            return factory.CreateAuthenticationServiceProxy(remoteMachine);
        }

        public IRegistrationServiceProxy CreateRegistrationServiceProxy()
        {
            // The host name is not checked here; null or empty goes on to the endpoint helper and
            // ends up in the URI string as is.
            var mainPollerHostName = mainPollerHostNameProvider.GetMainPollerHostName();
            return factory.CreateRegistrationServiceProxy(mainPollerHostName);
        }

        public IProductsProviderServiceProxy CreateProductsProviderServiceProxy()
        {
            var mainPollerHostName = this.mainPollerHostNameProvider.GetMainPollerHostName();
            return factory.CreateProductsProviderServiceProxy(mainPollerHostName);
        }

        public ICentralizedUpgradeManagerServiceProxy CreateCentralizedUpgradeManagerServiceProxy()
        {
            var mainPollerHostName = this.mainPollerHostNameProvider.GetMainPollerHostName();
            return factory.CreateCentralizedUpgradeManagerServiceProxy(mainPollerHostName);
        }

        public IEnvironmentSettingsProviderServiceProxy CreateEnvironmentSettingsProviderServiceProxy()
        {
            var mainPollerHostName = this.mainPollerHostNameProvider.GetMainPollerHostName();
            return factory.CreateEnvironmentSettingsProviderServiceProxy(mainPollerHostName);
        }
    }
}
