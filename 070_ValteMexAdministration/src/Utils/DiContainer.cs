/*
 * Builds and fills the Castle Windsor container. Create adds the typed factory facility and a
 * collection resolver. Create(StartFlag) also defers startable components until the flag is
 * signalled. Initialize registers the options, host configuration, close and screenshot handlers
 * and the shared installers. It then adds the registrations for the chosen run mode, and the
 * plugins last of all.
 */
namespace ValteMex.Administration.Utils
{
    using Castle.Facilities.Startable;
    using Castle.Facilities.TypedFactory;
    using Castle.MicroKernel.Registration;
    using Castle.MicroKernel.Resolvers.SpecializedResolvers;
    using Castle.Windsor;
    using Contract;
    using ValteMex.Administration.Common;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.Utils.Extensions;
    using Logger;
    using Common.Utils;
    using ValteMex.Administration.Common.Options;
    using ValteMex.Administration.Installer;
    using global::System;
    using global::System.Drawing;
    using Installer.Services;
    using Installer.Silent;
    using Plugins;
    using ValteMex.Orion.HealthPage.WebApi;
    using ValteMex.Orion.Diagnostics.WebApi;
    using ValteMex.Orion.TopologyDiagnostics.WebApi;

    public static class DiContainer
    {
        public static IWindsorContainer Create()
        {
            var container = new WindsorContainer();
            container.AddFacility<TypedFactoryFacility>();
            // CollectionResolver lets a constructor that takes an array or IEnumerable of a
            // service receive every registered implementation of it.
            container.Kernel.Resolver.AddSubResolver(new CollectionResolver(container.Kernel));
            return container;
        }

        public static IWindsorContainer Create(StartFlag startFlag)
        {
            var container = DiContainer.Create();
            // With DeferredStart, startable components are not started as they are registered but
            // only when startFlag is signalled.
            container.AddFacility<StartableFacility>(f => f.DeferredStart(startFlag));
            return container;
        }

        public static void Initialize(IWindsorContainer container, Action closeAction, IOptions options, bool isAdministrationService, string domainName, IHostConfiguration hostConfiguration, Func<Bitmap> screenShotFunc = null)
        {
            // Registered as transient, so each resolve of ILogger gets a new adapter.
            container.RegisterTransient<ILogger, ValteMexLogAdapter>();
            container.RegisterInstanceSingleton(options);
            container.RegisterInstanceSingleton(hostConfiguration);

            // Dependency.OnValue supplies closeAction for the constructor parameter of type
            // Action; likewise screenShotFunc is passed as given, including null.
            container.RegisterSingleton<ICloseHandler, CloseHandler>(Dependency.OnValue(typeof(Action), closeAction));
            container.RegisterTransient<IScreenShotHandler, ScreenShotHandler>(Dependency.OnValue(typeof(Func<Bitmap>), screenShotFunc));

            container.Install(new SecurityUtilsInstaller());
            container.Install(new CommonInstaller(options, hostConfiguration, domainName, isAdministrationService));
            container.Install(new InstallerInstaller(options.IsSilentMode, isAdministrationService));
            container.Install(new AdministrationInstaller(options.IsSilentMode, isAdministrationService));

            if (options.IsSilentMode)
            {
                container.Install(new SilentModeInstaller());
            }

            if (options.Uninstall)
            {
                // The uninstall, repair and pre-stage runners are each registered only when their
                // own option is set, so resolving one in any other mode fails.
                container.RegisterSingleton<ISilentUninstallRunner, SilentUninstallRunner>();
            }

            if (options.Repair)
            {
                container.RegisterSingleton<ISilentRepairRunner, SilentRepairRunner>();
            }

            if (options.IsSilentCentralizedUpgradeMode)
            {
                container.Install(new SilentCentralizedUpgradeModeInstaller());
            }
                    
            if (options.PreStageOffline)
            {
                container.RegisterSingleton<ISilentOfflinePreStageRunner, SilentOfflinePreStageRunner>();
            }

            // The health page, diagnostics and topology diagnostics APIs are installed only for
            // the administration service outside silent mode.
            if (!options.IsSilentMode && isAdministrationService)
            {
                container.Install(new HealthPageApiInstaller());
                container.Install(new DiagnosticsApiInstaller());
                container.Install(new TopologyDiagnosticsApiInstaller());
            }

            container.Install(new PluginsInstaller());
        }
    }
}
