/*
 * Registers this library's services in a Windsor container. The Windsor entry point hands off to
 * the static Install, which keeps the container in a static property and registers one singleton
 * date-time provider.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Logging;
using ValteMex.Orion.LogMgmt.Contract.Utility;
using System;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Orion.LogMgmt.Contract.IoC
{
    [ExcludeFromCodeCoverage]
    public class Installer : IWindsorInstaller
    {
        private static readonly Log Log = new Log();

        public static IWindsorContainer Container { get; private set; }

        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            Install(container);
        }

        /// <summary>
        /// Used to install singleton services into IoC (Windsor) container 
        /// </summary>
        public static void Install(IWindsorContainer container)
        {
            // The container is stored before registration, so Container is set even when Register
            // then throws.
            Container = container ?? throw new ArgumentNullException(nameof(container));
            try
            {
                container.Register(
                    Component.For<IDateTimeProvider>().ImplementedBy<DateTimeProvider>().LifestyleSingleton());
           }
            catch (Exception e)
            {
                Log.Error("Failed to install the ValteMex.Orion.LogMgmt.Contract classes to IoC container", e);
                // Rethrows after logging, so the caller still sees the failed registration.
                throw;
            }
        }
    }
}
