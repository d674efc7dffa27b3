using Castle.Windsor;
using ValteMex.Orion.Orchestrators.Common.IoC;
using ValteMex.Orion.Orchestrators.Meraki.Common.IoC;

namespace ValteMex.Orion.Orchestrators.Meraki.Api.IoC
{
    /// <summary>
    /// Container for DI. We use Windsor Castle as our container.
    /// </summary>
    public static class Container
    {
        /// <summary>
        /// Windsor Castle container.
        /// </summary>
        private static IWindsorContainer container;

        /// <summary>
        /// The static constructor runs once per application domain on first use of any member, so
        /// the installers run once through this class. Calling the empty Init only forces this to
        /// happen.
        /// </summary>
        static Container()
        {
            InitContainer();
        }

        private static void InitContainer()
        {
            // The common container is shared, and the Meraki registrations are added to it. The
            // Meraki.Common installer runs before this assembly's own.
            container = Orchestrators.Common.IoC.Container.GetContainer();
            Meraki.Common.IoC.Installer.Install(container);
            IoC.Installer.Install(container);
        }

        /// <summary>
        /// Gets container.
        /// </summary>
        /// <returns>Returns a <see cref="IWindsorContainer"/>.</returns>
        public static IWindsorContainer GetContainer()
        {
            return container;
        }

        /// <summary>
        /// Init container.
        /// </summary>
        public static void Init()
        {

        }
    }
}
