/*
 * Adds a Windsor facility of type T only when no facility of exactly that type is registered yet,
 * and returns the container for chaining.
 */
using System.Linq;
using Castle.MicroKernel;
using Castle.Windsor;

namespace ValteMex.Orion.Orchestrators.Common.Extensions
{
    public static class WindsorContainerExtensions
    {
        public static IWindsorContainer AddFacilityOnce<T>(this IWindsorContainer container) where T : IFacility, new()
        {
            if (container.Kernel.GetFacilities().All(f => f.GetType() != typeof(T)))
            {
                container.AddFacility<T>();
            }

            return container;
        }
    }
}
