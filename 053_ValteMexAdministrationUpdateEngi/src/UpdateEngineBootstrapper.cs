/*
 * Registers the update engine's services in a Windsor container by passing seven installers to a
 * single container.Install call.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.InstallExecutor;
using ValteMex.Administration.Parser;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Administration.UpdatePathResolver;
using ValteMex.Administration.Utils;

namespace ValteMex.Administration.UpdateEngine
{
    public static class UpdateEngineBootstrapper
    {
        public static void AddRegistrations(IWindsorContainer container, bool isAdministrationService)
        {
            // The container is checked before any installer is built or run.
            Require.NotNull(container, nameof(container));

            Register(container, isAdministrationService);
        }

        private static void Register(IWindsorContainer container, bool isAdministrationService)
        {
            // isAdministrationService reaches only DataProvidersInstallers.
            // UpdateEngineInstaller's services depend on services it does not register itself,
            // such as IInstallerConditionFactory, so dropping an installer from this list can
            // leave those dependencies unresolved.
            IWindsorInstaller[] installers =
            {
                new UtilsInstaller(),
                new ParserInstaller(),
                new SystemInfoCollectorInstaller(),
                new DataProvidersInstallers(isAdministrationService),
                new UpdatePathResolverInstaller(),
                new InstallExecutorInstaller(),
                new UpdateEngineInstaller()
            };

            container.Install(installers);
        }
    }
}
