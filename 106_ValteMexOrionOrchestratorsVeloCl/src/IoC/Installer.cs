/*
 * Registers the module's singletons in a Castle Windsor container: the settings object under its
 * own interface and again as a named cache TTL settings component, the business-layer proxy
 * factory, and a cache TTL provider factory wired to that named settings component. Each
 * registration is skipped when a matching one already exists, so Install can run more than once
 * against one container. Any failure is logged and rethrown.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Logging;
using System;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Orion.Orchestrators.Common.API.Caching;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Common.IoC
{
    [ExcludeFromCodeCoverage]
    public class Installer : IWindsorInstaller
    {
        private static readonly Log Log = new Log();

        #region IWindsorInstaller implementation

        /// <summary>
        /// The configuration store is ignored; this delegates to the static overload.
        /// </summary>
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            Install(container);
        }
        #endregion

        #region Public methods

        public static void Install(IWindsorContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }
            try
            {
                // Instance registration makes the container hand out the same object as
                // OrchestratorsVeloCloudSettings.Instance; OnlyNewServices skips it if the
                // interface is already registered.
                container.Register(
                    Component
                        .For<IOrchestratorsVeloCloudSettings>()
                        .Instance(OrchestratorsVeloCloudSettings.Instance)
                        .LifestyleSingleton()
                        .OnlyNewServices()
                );

                container.Register(
                    Component
                        .For<IOrchestratorsVeloCloudBusinessLayerProxyFactory>()
                        .Instance(OrchestratorsVeloCloudBusinessLayerProxyFactory.Instance)
                        .LifestyleSingleton()
                        .OnlyNewServices()
                );

                // OnlyNewServices does not guard a named registration, so this check prevents a
                // duplicate component name on a repeated install.
                if (!container.Kernel.HasComponent(BindingConstants.NamedDependency_OrchestratorsVeloCloudCacheSettings))
                {
                    container.Register(
                        Component
                            .For<ICacheTimeToLiveSettings>()
                            .Instance(OrchestratorsVeloCloudSettings.Instance)
                            .LifestyleSingleton()
                            .Named(BindingConstants.NamedDependency_OrchestratorsVeloCloudCacheSettings)
                    );
                }

                if (!container.Kernel.HasComponent(BindingConstants.NamedDependency_VeloCloudCacheTimeToLiveProviderFactory))
                {
                    // DependsOn pins the factory's ICacheTimeToLiveSettings dependency to the
                    // named component above, so another ICacheTimeToLiveSettings in the container
                    // is not picked instead.
                    container.Register(
                        Component
                            .For<ICacheTimeToLiveProviderFactory>()
                            .ImplementedBy<CacheTimeToLiveProviderFactory>()
                            .DependsOn(
                                Dependency.OnComponent(
                                    typeof(ICacheTimeToLiveSettings),
                                    BindingConstants.NamedDependency_OrchestratorsVeloCloudCacheSettings)
                            )
                            .LifestyleSingleton()
                            .Named(BindingConstants.NamedDependency_VeloCloudCacheTimeToLiveProviderFactory)
                    );
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to install Orchestrators.VeloCloud.Common classes to IoC container", ex);
                // A bare throw keeps the original stack trace, so container setup fails with the
                // real cause.
                throw;
            }
        }

        #endregion
    }
}
