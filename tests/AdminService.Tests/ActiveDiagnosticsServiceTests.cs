using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Resolvers.SpecializedResolvers;
using Castle.Windsor;
using ValteMex.Administration.ActiveDiagnosticsService;
using ValteMex.Administration.ActiveDiagnosticsService.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Logger;
using Xunit;

namespace AdminService.Tests
{
    public class ActiveDiagnosticsServiceTests
    {
        /// <summary>
        /// The service as the administration service registers it when ActiveDiagnosticsServiceEnabled
        /// is set (DiContainer, AdministrationInstaller.RegisterActiveDiagnosticsService).
        /// </summary>
        private static IActiveDiagnosticsService CreateService()
        {
            var container = new WindsorContainer();
            container.AddFacility<TypedFactoryFacility>();
            container.Kernel.Resolver.AddSubResolver(new CollectionResolver(container.Kernel));
            container.RegisterTransient<ILogger, ValteMexLogAdapter>();
            container.Install(new UtilsInstaller());
            // As 051's SystemInfoCollectorInstaller registers them (that installer is left out of 051's build).
            container.RegisterTransient<ILegacyModulesDetector, LegacyModulesDetector>();
            container.RegisterTransient<IOrionConfigurationProvider, OrionConfigurationProvider>();
            container.RegisterSingleton<IEngineIdProvider, EngineIdProvider>();
            container.RegisterSingleton<IActiveDiagnosticsServiceDataAccess, ActiveDiagnosticsServiceDataAccess>();
            container.RegisterSingleton<IActiveDiagnosticsProxyFactory, ActiveDiagnosticsProxyFactory>();
            container.RegisterSingleton<IProxyProvider, ProxyProvider>();
            container.RegisterSingleton<IActiveDiagnosticsServiceJobManager, ActiveDiagnosticsServiceJobManager>();
            container.RegisterSingleton<IActiveDiagnosticsService, ActiveDiagnosticsService>();
            return container.Resolve<IActiveDiagnosticsService>();
        }

        [Fact]
        public void WithoutAnOrionInstallTheServiceLogsAndAnswersNoTests()
        {
            // The service starts its daily jobs; the health-page contract needs an Orion server's
            // install configuration, which this machine lacks, so each of the five attempts fails and
            // the WCF caller gets null, not a fault.
            var service = CreateService();

            Assert.Null(service.List(ExecutionScenario.OrionHealthPage).Result);
            Assert.Null(service.ListRunning(ExecutionScenario.OrionHealthPage).Result);
        }
    }
}
