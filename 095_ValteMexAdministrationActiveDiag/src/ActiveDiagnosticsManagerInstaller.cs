/*
 * Registers the diagnostics components with a Castle Windsor container through the container's
 * registration helpers. TaskPoolScheduler.Default is registered as the IScheduler instance. The
 * final Register call gives IDiagnosticsClient two implementations: a transient DiagnosticsClient
 * and a singleton CachingDiagnosticsClient.
 */
using Castle.MicroKernel.Registration;
using ValteMex.Administration.ActiveDiagnosticsManager;
using ValteMex.Administration.ActiveDiagnosticsManager.ActiveDiagnosticsFileProviders;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Contract;
using System.Reactive.Concurrency;

namespace Valtemex.Administration.ActiveDiagnosticsManager
{
    public class ActiveDiagnosticsManagerInstaller : IWindsorInstaller
    {
        public void Install(Castle.Windsor.IWindsorContainer container, Castle.MicroKernel.SubSystems.Configuration.IConfigurationStore store)
        {
            container.RegisterTransient<ModuleNameMapper, ModuleNameMapper>();
            container.RegisterTransient<IDiagnosticLog, DiagnosticLogAdapter>();
            container.RegisterTransient<InstallerExtractor, InstallerExtractor>();
            container.RegisterTransient<IInstallPackageFactory, InstallPackageFactory>();
            container.RegisterTransient<AuxiliarySuiteRepository, AuxiliarySuiteRepository>();
            container.RegisterTransient<IExtendedEnvironment, ExtendedEnvironmentWrap>();
            container.RegisterTransient<IActiveDiagnosticsContractFactory, ActiveDiagnosticsContractFactory>();
            container.RegisterTransient<IActiveDiagnosticsDownloader, ActiveDiagnosticsDownloader>();
            container.RegisterTransient<IActiveDiagnosticsFileProvider, ActiveDiagnosticsFileProvider>();
            container.RegisterSelfTransient<ActiveDiagnosticsContractResolver>();
            container.RegisterSingleton<IDiagnosticsManager, DiagnosticsManager>();
            // The shared Rx task-pool scheduler instance is registered directly, so no scheduler
            // object is created by the container.
            container.RegisterInstanceSingleton<IScheduler>(TaskPoolScheduler.Default);
            container.RegisterTransient<IConfirmationPreflightChecksHandler, ConfirmationPreflightChecksHandler>();
            container.RegisterSingleton<IActiveDiagnosticsFileCollector, ActiveDiagnosticsFileCollector>();
            container.RegisterTransient<IInstallersCacheActiveDiagnosticsFileProvider, InstallersCacheActiveDiagnosticsFileProvider>();
            container.RegisterSelfTransient<ProductCatalogActiveDiagnosticsFileProvider>();
            container.RegisterSelfTransient<InstallChainActiveDiagnosticsFileProvider>();
            container.RegisterSelfTransient<EmbeddedActiveDiagnosticsFileProvider>();
            // IsDefault makes CachingDiagnosticsClient the component returned when
            // IDiagnosticsClient is resolved, even though DiagnosticsClient is registered for that
            // same service first. Because both service types belong to one singleton component,
            // resolving IDiagnosticsClient or ICachingDiagnosticsClient returns the same caching
            // instance. DiagnosticsClient stays registered as a separate transient component.
            container.Register(
                Component.For<IDiagnosticsClient>().ImplementedBy<DiagnosticsClient>().LifeStyle.Transient,
                Component.For<IDiagnosticsClient, ICachingDiagnosticsClient>()
                    .ImplementedBy<CachingDiagnosticsClient>()
                    .IsDefault()
                    .LifeStyle.Singleton
            );
        }
    }
}
