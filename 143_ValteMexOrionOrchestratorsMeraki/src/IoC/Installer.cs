/*
 * Registers the module's settings singleton and a cache time-to-live provider factory in a Castle
 * Windsor container. The instance method ignores the configuration store and calls the static
 * Install. The unnamed registration uses OnlyNewServices, and both named registrations are guarded
 * by HasComponent. Together these make repeated installs skip work already done instead of failing
 * on duplicates. Any exception is logged and rethrown, so the caller still sees the failure.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Logging;
using ValteMex.Orion.Orchestrators.Common.API.Caching;

namespace ValteMex.Orion.Orchestrators.Meraki.Common.IoC
{
	/// <summary>
	/// Installs Castle IoC bindings for the Meraki module.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class Installer : IWindsorInstaller
	{
		private static readonly Log Log = new Log();

		/// <summary>
		/// Installs IoC bindings to the <paramref name="container"/>
		/// </summary>
		/// <param name="container">IoC container to install bindings to.</param>
		/// <param name="store">Configuration store.</param>
		public void Install(IWindsorContainer container, IConfigurationStore store)
		{
			// The store is not used; all bindings come from the static overload.
			Install(container);
		}

		/// <summary>
		/// Installs IoC bindings to the <paramref name="container"/>
		/// </summary>
		/// <param name="container">IoC container to install bindings to.</param>
		public static void Install(IWindsorContainer container)
		{
			if (container == null)
			{
				throw new ArgumentNullException(nameof(container));
			}

			try
			{
				// OnlyNewServices drops the registration when IOrchestratorsMerakiSettings is
				// already served, so an earlier binding wins over this one.
				container.Register(
					Component.For<IOrchestratorsMerakiSettings>()
					         .Instance(OrchestratorsMerakiSettings.Instance)
					         .LifestyleSingleton()
					         .OnlyNewServices()
				);

				// Castle rejects a second component with the same name, so this check lets Install
				// run more than once on one container.
				if (!container.Kernel.HasComponent(BindingConstants.NamedDependency_OrchestratorsMerakiCacheSettings))
				{
					container.Register(Component.For<ICacheTimeToLiveSettings>()
					                            .Instance(OrchestratorsMerakiSettings.Instance)
					                            .LifestyleSingleton()
					                            .Named(BindingConstants.NamedDependency_OrchestratorsMerakiCacheSettings));
				}

				if (!container.Kernel.HasComponent(BindingConstants.NamedDependency_MerakiCacheTimeToLiveProviderFactory))
				{
					// DependsOn binds the factory to the named Meraki settings component. Without
					// it, the factory could resolve some other ICacheTimeToLiveSettings registered
					// in the container.
					container.Register(Component.For<ICacheTimeToLiveProviderFactory>()
					                            .ImplementedBy<CacheTimeToLiveProviderFactory>()
					                            .DependsOn(Dependency.OnComponent(typeof(ICacheTimeToLiveSettings), BindingConstants.NamedDependency_OrchestratorsMerakiCacheSettings))
					                            .LifestyleSingleton()
					                            .Named(BindingConstants.NamedDependency_MerakiCacheTimeToLiveProviderFactory));
				}
			}
			catch (Exception e)
			{
				// Rethrowing after logging keeps the container failure visible to whoever runs the
				// installers.
				Log.Error("Failed to install Orchestrators.Meraki.Common classes to IoC container", e);
				throw;
			}
		}
	}
}
