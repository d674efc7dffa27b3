/*
 * Registers this library's shared services with a Castle Windsor container and keeps that
 * container in a static property. DNS lookup is a singleton; settings, clock and the accumulator
 * factory are fallbacks, so another registration for those services wins. The typed factory
 * facility is added before the factory registration that needs it. A registration failure is
 * logged and rethrown.
 */
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Logging;
using ValteMex.Orion.LogMgmt.Shared.Extensions;
using ValteMex.Orion.LogMgmt.Shared.Utility;
using System;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Orion.LogMgmt.Shared.IoC
{
	/// <summary>
	/// Installs the top-level business layer classes into the container
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class Installer : IWindsorInstaller
	{
		private static readonly Log Log = new Log();

		public static IWindsorContainer Container { get; private set; }

		public void Install(IWindsorContainer container, IConfigurationStore store)
		{
			Install(container);
		}

		public static void Install(IWindsorContainer container)
		{
			// Stored before registering, so Container is set even when a later registration
			// throws.
			Container = container ?? throw new ArgumentNullException(nameof(container));

			try
			{
			container.Register(Component.For<IDnsWrapper>().ImplementedBy<DnsWrapper>().LifestyleSingleton());

				container.Register(Component.For<ISharedSettings>().ImplementedBy<SharedSettings>().IsFallback().LifestyleSingleton());

				container.Register(Component.For<IDateTimeProvider>().ImplementedBy<DateTimeProvider>().IsFallback().LifestyleSingleton().Named("LA_Shared_DateTimeProvider"));

				container.AddFacilityOnce<TypedFactoryFacility>();

				container.Register(Component.For(typeof(StatisticsAccumulator<>)).IsFallback().LifestyleTransient());
				// Each Create call yields a new transient accumulator, and the override ties its
				// clock to the component named above rather than any other IDateTimeProvider.
				container.Register(Component.For<IStatisticsAccumulatorFactory>().AsFactory().IsFallback().DependsOn(ServiceOverride.ForKey<IDateTimeProvider>().Eq("LA_Shared_DateTimeProvider")));
			}
			catch (Exception ex)
			{
				Log.Error("Failed to install the ValteMex.Orion.LogMgmt.Shared classes to IoC container", ex);
				throw;
			}
		}
	}
}
