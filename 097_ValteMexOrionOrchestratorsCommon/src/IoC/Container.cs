/*
 * Holds one process-wide Windsor container, built by the static constructor on first use of
 * Container. Setup adds the typed-factory facility, then a collection sub-resolver so arrays and
 * lists of services resolve, then the Installer registrations. GetContainer returns that same
 * instance every time.
 */
using Castle.Facilities.TypedFactory;
using Castle.Windsor;
using ValteMex.Orion.Orchestrators.Common.Extensions;
using ValteMex.Orion.Orchestrators.Common.IoC;

namespace ValteMex.Orion.Orchestrators.Common.IoC
{
    public static class Container
    {
        private static IWindsorContainer container;

        static Container()
        {
            InitContainer();
        }

        private static void InitContainer()
        {
            container = new WindsorContainer();
            container.AddFacilityOnce<TypedFactoryFacility>();
            container.Kernel.Resolver.AddSubResolver(new Castle.MicroKernel.Resolvers.SpecializedResolvers.CollectionResolver(container.Kernel));
            Installer.Install(container);
        }

        public static IWindsorContainer GetContainer()
        {
            return container;
        }
    }
}
