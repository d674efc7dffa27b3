using System;
using System.Diagnostics.CodeAnalysis;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Logging;
using ValteMex.Orion.LogMgmt.Common.Alerting;
using ValteMex.Orion.LogMgmt.Common.Encodings;
using ValteMex.Orion.LogMgmt.Common.Licensing;
using ValteMex.Orion.LogMgmt.Common.Maintenance;
using ValteMex.Orion.LogMgmt.Common.Settings;
using ValteMex.Orion.LogMgmt.Common.Swis;
using ValteMex.Orion.LogMgmt.Common.Utility;
using ValteMex.Orion.LogMgmt.Shared.Utility;

namespace ValteMex.Orion.LogMgmt.Common.Ioc
{
    /// <summary>
    /// Installs the shared log-management classes into the container
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Installer : IWindsorInstaller
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// The container of the last Install call; LogJsonCustomConverter resolves through it.
        /// </summary>
        public static IWindsorContainer Container { get; private set; }

        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            Install(container);
        }

        public static void Install(IWindsorContainer container)
        {
            Container = container ?? throw new ArgumentNullException(nameof(container));

            try
            {
                // One settings object serves every settings interface it implements; it replaces
                // the Shared part's fallback ISharedSettings.
                container.Register(
                    Component.For<ICommonSettings, ISharedSettings, IMaintenanceSettings, IFeatureSettings, IRulesMigrationSettings>()
                        .ImplementedBy<Settings.Settings>().LifestyleSingleton());
                container.Register(Component.For<ILogServiceSettings>().ImplementedBy<LogServiceSettings>().LifestyleSingleton());
                container.Register(Component.For<ISwisSettings>().ImplementedBy<SwisSettings>().LifestyleSingleton());
                container.Register(Component.For<ISettingsDal>().ImplementedBy<SwisSettingsDal>().LifestyleSingleton());
                container.Register(Component.For<IWebSettings>().ImplementedBy<WebSettings>().LifestyleSingleton());

                // The SWIS connection creator comes from the host (the core's SWIS client).
                container.Register(Component.For<ILogSwisConnectionFactory>().ImplementedBy<LogSwisConnectionFactory>().LifestyleSingleton());
                container.Register(Component.For<IOrionAlertHelper>().ImplementedBy<OrionAlertHelper>().LifestyleSingleton());
                container.Register(Component.For<INodeMonitoringEvaluator>().ImplementedBy<NodeMonitoringEvaluator>().LifestyleSingleton());

                // Licence limits: the validator reads the licensed nodes from the business layer
                // (048's proxy factory) and Windsor starts its first load (IInitializable).
                container.Register(Component.For<ILicenseValidator>().ImplementedBy<LicenseValidator>().LifestyleSingleton());

                container.Register(Component.For<IEncodingProvider>().ImplementedBy<EncodingProvider>().LifestyleSingleton());
                container.Register(Component.For<IIdentityProvider>().ImplementedBy<IdentityProvider>().LifestyleSingleton());
                container.Register(Component.For<IModuleHelper>().ImplementedBy<ModuleHelper>().LifestyleSingleton());
                container.Register(Component.For<INodeStatusNotificationSubscriber>().ImplementedBy<EmptyNodeStatusNotificationSubscriber>().IsFallback().LifestyleSingleton());
            }
            catch (Exception ex)
            {
                Log.Error("Failed to install the ValteMex.Orion.LogMgmt.Common classes to IoC container", ex);
                throw;
            }
        }
    }
}
