/*
 * Registers the Meraki API services in a Castle Windsor container, each as a singleton. The client
 * API factory is wired by name to the diagnostics and HTTP client factory registrations made after
 * it, so the names in BindingConstants tie these registrations together. Any registration failure
 * is logged and then rethrown.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Orion.Orchestrators.Common.API;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.Diagnostics;
using System;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Logging;
using ValteMex.Orion.Orchestrators.Meraki.Api.Diagnostics;

namespace ValteMex.Orion.Orchestrators.Meraki.Api.IoC
{
    [ExcludeFromCodeCoverage]
    public class Installer : IWindsorInstaller
    {
        /// <summary>
        /// Logger
        /// </summary>
        static readonly Log Log = new Log();

        /// <summary>
        /// This method is used for entry point in Ioc container
        /// </summary>
        /// <param name="container">Ioc container for install</param>
        /// <param name="store">Configuration store</param>
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // Delegates to the static overload; the configuration store is not used.
            Install(container);
        }

        public static void Install(IWindsorContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            try
            {
                // The named dependencies select the components registered below under the same
                // constants, so renaming either registration breaks how this factory resolves.
                container.Register(Component.For<IClientAPIFactory>()
               .ImplementedBy<ClientAPIFactory>()
               .DependsOn(Dependency.OnComponent(typeof(ICommunicationDiagnostics), BindingConstants.NamedDependency_MerakiCommunicationDiagnostics)
                        , Dependency.OnComponent(typeof(OrchestratorHttpClientFactory), BindingConstants.NamedDependency_MerakiHttpClientFactory))
               .LifestyleSingleton());
                container.Register(Component.For<ISynchronizationIdentifiersProvider>()
                    .ImplementedBy<SynchronizationIdentifiersProvider>()
                    .LifestyleSingleton());
                // Hands the container the existing
                // MerakiCommunicationPerformanceCounters.Instance, because that class has only a
                // private constructor and cannot be built by the container.
                container.Register(Component
                  .For<ICommunicationDiagnostics>()
                  .Instance(MerakiCommunicationPerformanceCounters.Instance)
                  .LifestyleSingleton()
                  .Named(BindingConstants.NamedDependency_MerakiCommunicationDiagnostics));
                // MerakiHttpClientFactory is registered under the base
                // OrchestratorHttpClientFactory type and found by name.
                container.Register(Component.For<OrchestratorHttpClientFactory>()
                    .ImplementedBy<MerakiHttpClientFactory>()
                    .LifestyleSingleton()
                    .Named(BindingConstants.NamedDependency_MerakiHttpClientFactory));
            }
            catch (Exception ex)
            {
                Log.Error("Failed to install Orchestrators.Meraki.Api classes to IoC container", ex);
                // Rethrowing keeps the container setup from carrying on half registered.
                throw;
            }

        }
    }
}
