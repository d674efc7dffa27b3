/*
 * Adds a Windsor facility only when no facility of exactly type T is registered; subclasses of T
 * do not count, and the container is returned for chaining.
 */
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using System.Linq;

namespace ValteMex.Orion.LogMgmt.Shared.Extensions
{
	public static class WindsorContainerExtensions
	{
		public static IWindsorContainer AddFacilityOnce<T>(this IWindsorContainer container) where T : IFacility, new()
		{
			if (container.Kernel.GetFacilities().All(f => f.GetType() != typeof(T)))
				container.AddFacility<T>();

			return container;
		}
	}
}
