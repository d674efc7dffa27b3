/*
 * Registers the proxy factory and the license information with a Castle Windsor container, and
 * keeps that container in a static property. The IWindsorInstaller entry point and direct callers
 * both go through the static Install, which stores the container first and then registers the
 * components.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Castle.Windsor;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using ValteMex.Orion.LogMgmt.BusinessLayerProxy.Licensing;
using ValteMex.Logging;


namespace ValteMex.Orion.LogMgmt.BusinessLayerProxy.Ioc
{
    /// <summary>
    /// IoC container installer for Castle Windsor
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Installer : IWindsorInstaller
    {
        private static readonly Log Log = new Log();
        public static IWindsorContainer Container { get; private set; }

        /// <inheritdoc />
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            Install(container);
        }

        public static void Install(IWindsorContainer container)
        {
            // The container is stored before registration, so Container stays set even when a
            // registration below fails and the exception is rethrown.
            Container = container ?? throw new ArgumentNullException(nameof(container));

            try
            {
                // IsFallback lets any other registration of the factory interface take precedence,
                // so this shared instance is used only when no other registration exists.
                container.Register(
                    Component.For<ILogMgmtBusinessLayerProxyFactory>()
                        .UsingFactoryMethod(() => LogMgmtBusinessLayerProxyFactory.Instance, managedExternally: false)
                        .IsFallback());

                container.Register(
                    Component.For<ILicenseInfo>()
                        .ImplementedBy<LicenseInfo>()
                        .LifestyleSingleton());
            }
            catch (Exception ex)
            {
                Log.Error("Failed to install the ValteMex.Orion.LogMgmt.BusinessLayerProxy classes to IoC container", ex);
                throw;
            }
        }
    }
}
