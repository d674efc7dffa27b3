using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Castle.DynamicProxy;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.Resolvers;
using Castle.MicroKernel.Lifestyle;
using Castle.MicroKernel.Resolvers.SpecializedResolvers;
using Castle.Windsor;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Downloader;
using ValteMex.Administration.Installer;
using ValteMex.Administration.Installer.Hubs;
using ValteMex.Administration.Installer.Services;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Logger;
using Shared;
using Xunit;

namespace AdminService.Tests
{
    public class InstallerInstallerTests
    {
        [Fact]
        public void AdministrationServiceContainerResolvesEveryInstallerAndDownloaderComponent()
        {
            var installed = new[] { typeof(InstallerInstaller).Assembly, typeof(DownloaderInstaller).Assembly };
            var options = new Options();
            var hostConfiguration = new HostConfiguration { AppVersion = new Version(2024, 1, 0), CurrentCultureInfo = CultureInfo.CurrentCulture };
            using (var container = new WindsorContainer())
            {
                // As 070's DiContainer builds it (Create, then Initialize up to InstallerInstaller); the
                // catalog and registration hosts come from App.config.
                container.AddFacility<TypedFactoryFacility>();
                container.Kernel.Resolver.AddSubResolver(new CollectionResolver(container.Kernel));
                container.Register(Component.For<ILazyComponentLoader>().Instance(new HostServicesLoader(installed)));
                container.RegisterTransient<ILogger, ValteMexLogAdapter>();
                container.RegisterInstanceSingleton<IOptions>(options);
                container.RegisterInstanceSingleton<IHostConfiguration>(hostConfiguration);
                container.RegisterSingleton<ICloseHandler, CloseHandler>(Dependency.OnValue(typeof(Action), (Action)(() => { })));
                container.RegisterTransient<IScreenShotHandler, ScreenShotHandler>(Dependency.OnValue(typeof(Func<Bitmap>), null));
                container.Install(new SecurityUtilsInstaller());

                container.Install(new InstallerInstaller(isSilentMode: false, isAdministrationService: true));

                // Built by their factories with call-time arguments (the source address, the downloader control).
                var factoryBuilt = new[] { typeof(IDownloadTask), typeof(ValteMex.Administration.Common.Installer.IDownloadRequest), typeof(IUniversalDownloader) };
                // Left to Windows: DiskSpaceCheckSuite's constructor takes the root of the system
                // directory, which Mono leaves empty, so the suite and what is built over it do not
                // resolve here. Nothing resolves the cancellation survey manager, whose reporter is
                // registered for the installer's UI only.
                var notHere = new[] { "DiskSpaceCheckSuite", "InstallerFacade", "InstallEngineController", "PreflightCheckController", "ReportsController", "ReportSaver", "CancellationSurveyManager" };

                // Web API controllers live in a request's scope, as the web host's dependency scope opens it.
                using (container.BeginScope())
                {
                    var unresolved = container.Kernel.GetAssignableHandlers(typeof(object))
                        .Where(h => installed.Contains(h.ComponentModel.Implementation.Assembly) && !notHere.Contains(h.ComponentModel.Implementation.Name))
                        .SelectMany(h => h.ComponentModel.Services
                            .Where(s => !s.ContainsGenericParameters && !factoryBuilt.Contains(s))
                            .Select(service => new { h.ComponentModel.Name, service }))
                        .Where(c => !CanResolve(container, c.Name, c.service))
                        .Select(c => $"{c.Name} as {c.service.Name}")
                        .ToArray();
                    Assert.Empty(unresolved);
                }

                // In the administration service installations report through the service's reporter,
                // not the installer UI's hubs.
                Assert.IsType<ServiceInstallationReporter>(container.Resolve<ValteMex.Administration.Common.Installer.IInstallationReporter>());
            }
        }

        private static bool CanResolve(IWindsorContainer container, string name, Type service)
        {
            try
            {
                container.Resolve(name, service);
                return true;
            }
            catch (Exception e) when (e is ComponentResolutionException || e is Castle.MicroKernel.Handlers.HandlerException || e is DependencyResolverException || e is Castle.MicroKernel.ComponentActivator.ComponentActivatorException)
            {
                Console.WriteLine($"{name}: {e.Message} {e.InnerException?.InnerException}");
                return false;
            }
        }
    }
}
