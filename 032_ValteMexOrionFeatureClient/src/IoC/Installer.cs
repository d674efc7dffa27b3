/*
 * Registers the feature client's services in a Castle Windsor container, wiring FeatureClient to a
 * singleton cache provider, filter, license context provider and change-notification chain. The
 * expiration token and context providers are registered as fallbacks, so a host registration of
 * either service wins whether it comes before or after Install. The client, the notifier wrapper,
 * the lease reader and its factory are transient; the rest are singletons.
 */
using System;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Orion.Core.Common.Synchronization;
using ValteMex.Orion.Feature.Client.Caching;
using ValteMex.Orion.Feature.Client.Context;
using ValteMex.Orion.Feature.Client.Filtering;
using ValteMex.Orion.Feature.Client.Licensing;
using ValteMex.Orion.Feature.Client.Notifier;
using ValteMex.Orion.Feature.Client.Orion;
using ValteMex.Orion.Feature.Client.Service;
using ValteMex.Orion.Licensing;
using ValteMex.Orion.Licensing.Lease;
using ValteMex.Orion.Licensing.LocalLeases;

namespace ValteMex.Orion.Feature.Client.IoC
{
	/// <summary>
	/// Defines the installation behaviour for IoC container.
	/// </summary>
	/// <seealso cref="Castle.MicroKernel.Registration.IWindsorInstaller" />
	public class Installer : IWindsorInstaller
	{
		/// <summary>
		/// Handles installation of feature client dependencies into given container.
		/// </summary>
		/// <param name="container">The container.</param>
		/// <param name="store">The configuration store.</param>
		public void Install(IWindsorContainer container, IConfigurationStore store)
		{
			// The configuration store is not used.
			Install(container);
		}

		/// <summary>
		/// Handles installation of feature client dependencies into given container.
		/// </summary>
		/// <param name="container">The container.</param>
		public static void Install(IWindsorContainer container)
		{
			if (container == null)
			{
				throw new ArgumentNullException(nameof(container));
			}

			container.Register(Component
				.For<IExpirationTokenProvider>()
				.ImplementedBy<ExpirationTokenProvider>()
				.LifestyleSingleton()
				.IsFallback());

			container.Register(Component
				.For<IFeatureContextProvider>()
				.ImplementedBy<DefaultFeatureContextProvider>()
				.LifestyleSingleton()
				.IsFallback());

			// One filter per container, so the filter file is loaded on first use and the mapping
			// is kept for the container's lifetime.
			container.Register(Component
				.For<IFeatureFilter>()
				.ImplementedBy<FeatureFilter>()
				.LifestyleSingleton());

			container.Register(Component
				.For<IFeatureFilterLoader>()
				.ImplementedBy<FeatureFilterLoader>()
				.LifestyleSingleton());

			container.Register(Component
				.For<IFeatureClient>()
				.ImplementedBy<FeatureClient>()
				.LifestyleTransient());

			container.Register(Component
				.For<IFeatureProviderServiceFactory>()
				.ImplementedBy<FeatureProviderServiceFactory>()
				.LifestyleSingleton());

			container.Register(Component
				.For<IFeatureClientSettings>()
				.ImplementedBy<FeatureClientSettings>()
				.LifestyleSingleton());

			// A factory method is used so the third constructor argument is passed as null, with
			// the other three resolved from the container.
			container.Register(Component
				.For<ICacheProvider>()
				.UsingFactoryMethod(kernel => new CacheProvider(kernel.Resolve<IFeatureContextProvider>(),
					kernel.Resolve<IExpirationTokenProvider>(),
					null,
					kernel.Resolve<IFeatureClientSettings>()))
				.LifestyleSingleton());

			container.Register(Component
				.For<IOrionPackageTypeProvider>()
				.ImplementedBy<OrionPackageTypeProvider>()
				.LifestyleSingleton());

			// Two distinct singletons, one per change type, feed
			// LicenseLeaseChangeSubscribersProvider, which uses the remote one only when the
			// package type is not None.
			container.Register(Component
				.For<ILocalSynchronizationSubscriber<LocalChange>>()
				.ImplementedBy<LocalSynchronizationSubscriber<LocalChange>>()
				.LifestyleSingleton());

			container.Register(Component
				.For<ILocalSynchronizationSubscriber<RemoteChange>>()
				.ImplementedBy<LocalSynchronizationSubscriber<RemoteChange>>()
				.LifestyleSingleton());

			container.Register(Component
				.For<ILicenseLeaseChangeSubscribersProvider>()
				.ImplementedBy<LicenseLeaseChangeSubscribersProvider>()
				.LifestyleSingleton());

			container.Register(Component
				.For<ILicenseLeaseChangeWatcher>()
				.ImplementedBy<LicenseLeaseChangeWatcher>()
				.LifestyleSingleton());

			// Registered as its own concrete type so the transient wrappers below all receive this
			// same single instance.
			container.Register(Component
				.For<FeaturesChangedNotifier>()
				.LifestyleSingleton());

			// Each wrapper forwards event add and remove to the shared notifier, so consumers get
			// a short-lived object while handlers live on the singleton.
			container.Register(Component
				.For<IFeaturesChangedNotifier>()
				.ImplementedBy<FeaturesChangedNotifierWrapper>()
				.LifestyleTransient());

			// Built once, so its lease reader is resolved only at that first resolution.
			container.Register(Component
				.For<IOrionServerLicenseContextProvider>()
				.UsingFactoryMethod(kernel => new OrionServerLicenseContextProviderFactory(kernel.Resolve<IOrionPackageTypeProvider>(), kernel.Resolve<ILocalLeaseReader>()).GetLicenseContextProvider())
				.LifestyleSingleton());

			container.Register(Component
				.For<ILocalLeaseReaderFactory>()
				.ImplementedBy<LocalLeaseReaderFactory>()
				.LifestyleTransient());

			// Each resolution calls the factory's Create, giving a new reader every time.
			container.Register(Component
				.For<ILocalLeaseReader>()
				.UsingFactoryMethod(kernel => kernel.Resolve<ILocalLeaseReaderFactory>().Create())
				.LifestyleTransient());
		}
	}
}
