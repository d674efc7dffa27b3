/*
 * Registers the orchestrator common services in a Windsor container, all as singletons, either as
 * a Windsor installer or through the static Install that Container calls. The first three
 * registrations are unconditional; the rest use OnlyNewServices, so a service some other component
 * already provides keeps that provider. A failure partway through is logged and rethrown, and
 * registrations made before it stay in the container.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Microsoft.Extensions.Logging;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Orchestrators.Common.API.RateLimiting;
using ValteMex.Orion.Orchestrators.Common.DAL;
using ValteMex.SharedCommunication.Contracts.DataCache;
using ValteMex.SharedCommunication.Contracts.RateLimiter;
using ValteMex.SharedCommunication.Contracts.Utils;
using ValteMex.SharedCommunication.DataCache;
using ValteMex.SharedCommunication.RateLimiter;
using ValteMex.SharedCommunication.Utils;

namespace ValteMex.Orion.Orchestrators.Common.IoC
{
    [ExcludeFromCodeCoverage]
    public class Installer : IWindsorInstaller
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Windsor's installer entry point; the configuration store is ignored and the static
        /// overload does all the work.
        /// </summary>
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            Install(container);
        }
        public static void Install(IWindsorContainer container)
        {
            // Null is rejected before the try block, so it surfaces as ArgumentNullException
            // without the error log.
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            try
            {
                // These three registrations have no OnlyNewServices, so they are added even if
                // another component already serves the same interface.
                container.Register
                (
                    Component.For<IOrchestratorEventLoggerFactory>()
                        .ImplementedBy<OrchestratorEventLoggerFactory>()
                        .LifestyleSingleton()
                );

                container.Register
                (
                    Component.For<IOrchestratorDAL>()
                        .ImplementedBy<OrchestratorDAL>()
                        .LifestyleSingleton()
                );

                container.Register
                (
                    Component.For<IEventsDalWrapper>()
                        .ImplementedBy<EventsDalWrapper>()
                        .LifestyleSingleton()
                );

                // OnlyNewServices skips this registration when the container already has a
                // component for ISharedCredentialManager, so the earlier one wins.
                container.Register(
                    Component.For<ISharedCredentialManager>()
                        .ImplementedBy<CredentialManager>()
                        .LifestyleSingleton()
                        .OnlyNewServices()
                );

                container.Register(
                        Component.For<IDataCacheFactory>().ImplementedBy<SingleProcessDataCacheFactory>()
                            .LifestyleSingleton().OnlyNewServices());

                container.Register(Component.For<ICrossProcessRateLimiterFactory>()
                    .ImplementedBy<CrossProcessRateLimiterFactory>().LifestyleSingleton().OnlyNewServices());

                container.Register(Component.For<IDateTime>().ImplementedBy<PlatformDateTime>().LifestyleSingleton().OnlyNewServices());

                container.Register(Component.For<IKernelObjectsPrivilegesChecker>().ImplementedBy<KernelObjectsPrivilegesChecker>().LifestyleSingleton().OnlyNewServices());

                // The logger instance is created when Install runs, even if OnlyNewServices then
                // skips the registration, and one instance is shared by every ILogger consumer.
                container.Register(
                    Component.For<ILogger>().Instance(ValteMexLogAdapter.CreateLogger()).LifestyleSingleton().OnlyNewServices());
                
                container.Register
                (
                    Component.For<INodeMacAddresDAL>()
                        .ImplementedBy<NodeMacAddressDAL>()
                        .LifestyleSingleton()
                        .OnlyNewServices()
                );
                
                container.Register
                (
                    Component.For<IPollersDAL>()
                        .ImplementedBy<PollersDAL>()
                        .LifestyleSingleton()
                        .OnlyNewServices()
                );
            }
            catch (Exception ex)
            {
                // The bare throw keeps the original stack trace; raised from Container's static
                // constructor, it makes that type fail to initialize.
                Log.Error("Failed to install Orchestrators.Common classes to IoC container", ex);
                throw;
            }
        }
    }
}
