/*
 * Extension methods that install the core Installer and then every IWindsorInstaller plugin found
 * from a root assembly, plus helpers that check whether a facility type is registered.
 */
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Reflection;
using ValteMex.Pluggability.Contract;

namespace ValteMex.Pluggability.IoC
{
    public static class IoCExtensions
    {
        public static IWindsorContainer InstallAllAssemblies(this IWindsorContainer container,
            Assembly root,
            Func<Assembly, bool> includeAssembly,
            IDirectedAcyclicGraph<Type> directedAcyclicGraph = null)
        {
            // Core services go in first so that plugin discovery and logging have a container; the
            // core Installer is then filtered out of the discovered installers so it is not
            // installed twice.
            container.Install(new Installer());
            var installers = new AssemblySourcedPluginManager(root, includeAssembly);
            var windsorInstallers = installers.GetPluginInstances<IWindsorInstaller>(directedAcyclicGraph)
                .Where(i => i.GetType() != typeof(Installer))
                .ToArray();
            return container.Install(windsorInstallers);
        }
        public static bool IsFacilityRegistered(this IWindsorContainer container, Type facilityType)
        {
            // Matches the exact runtime type, so a subclass of facilityType does not count.
            return container.Kernel.GetFacilities().FirstOrDefault(facility => facility.GetType() == facilityType) != null;
        }

        public static bool IsFacilityRegistered<TFacility>(this IWindsorContainer container)
        {
            return container.IsFacilityRegistered(typeof(TFacility));
        }
    }

}
