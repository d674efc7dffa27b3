using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Globalization;
using System.Reflection;
using System.Threading.Tasks;
using Castle.DynamicProxy;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel;
using Castle.MicroKernel.Resolvers;
using Castle.MicroKernel.Resolvers.SpecializedResolvers;
using Castle.Windsor;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Fakes;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.DataProviders.Refresh;
using ValteMex.Administration.Utils.Registry;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Administration.DataProviders.WebApi;
using ValteMex.Orion.Web.I18n;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Administration.Downloader;
using ValteMex.Administration.Contract.Internationalization;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.InstallExecutor;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdateEngine;
using ValteMex.Administration.Utils;
using ValteMex.ReleaseManagement.Model;
using Shared;
using Xunit;

namespace Administration.Tests
{
    public class UpdateEngineTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Uri catalogUri;

        public UpdateEngineTests()
        {
            var prefix = $"http://127.0.0.1:{(global::Shared.FreePort.OnLoopback())}/";
            catalogUri = new Uri(prefix + "catalog.json");
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(Serve);
        }

        // The product catalog web service: serves the test catalog.
        private async Task Serve()
        {
            var catalog = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "se-catalog.json"));
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                context.Response.ContentLength64 = catalog.Length;
                context.Response.OutputStream.Write(catalog, 0, catalog.Length);
                context.Response.Close();
            }
        }

        // The installer host's session (068): only the server role is read on this path.
        private class SessionRole : IInterceptor
        {
            public ServerRole Role { get; set; }

            public void Intercept(IInvocation invocation) => invocation.ReturnValue = Role;
        }

        [Fact]
        public void ScalabilityEngineKeepsOnlyPackagesWhoseInstallersAllowItsRole()
        {
            var role = new ServerRole(OrionServerType.AdditionalPoller, false);
            var refreshService = new RefreshService();
            using (var container = new WindsorContainer())
            {
                // The admin host's part: refresh service, catalog over HTTP, server role and session,
                // then the utilities', 009's and 053's installers.
                container.AddFacility<TypedFactoryFacility>();
                container.Register(
                    Component.For<IRefreshService>().Instance(refreshService),
                    Component.For<IProductCatalogProvider>().Instance(new JsonFileBasedProductCatalogProvider(refreshService, new HttpRequestWithoutProxyFactory(), catalogUri)),
                    Component.For<IServerRoleProvider>().Instance(new FakeServerRoleProvider { InstallationRole = role }),
                    Component.For<IInstallationSession>().Instance(new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IInstallationSession>(new SessionRole { Role = role })),
                    Component.For<ILazyComponentLoader>().ImplementedBy<InstallExecutorTests.HostServicesLoader>());
                container.Install(new UtilsInstaller(), new InstallExecutorInstaller(), new UpdateEngineInstaller());

                var filter = container.Resolve<IScalabilityEngineProductsFilter>();
                var mainPollerPackages = new[] { new PackageReference("NPM", new Version(2024, 1, 0)), new PackageReference("WPM", new Version(2024, 1, 0)) };

                // An additional poller is the catalog's "Poller" installation type: the web-only package is left out.
                Assert.Equal(new[] { "NPM" }, filter.GetAllowedPackages(mainPollerPackages).Select(p => p.Name).ToArray());
                Assert.Equal(new[] { "WPM" }, filter.GetIncompatibleProducts(mainPollerPackages).ToArray());
            }
        }

        [Fact]
        public void ConnectionCheckIsOnlineWhileTheCatalogEndpointAnswers()
        {
            Func<Type, ValteMex.Administration.Contract.Logger.ILogger> loggerFactory = t => new ValteMexLogAdapter(t);
            var hosts = new System.Collections.Generic.Dictionary<string, string>
            {
                ["ProductCatalogWebApiHost_Default"] = "Production",
                ["ProductCatalogWebApiHost_Production"] = catalogUri.ToString()
            };
            var options = new Options();
            var hostConfiguration = new HostConfiguration();
            var settings = new WebApiProductCatalogProviderSettings(options,
                new CatalogStageProvider(options, new RegistryProvider(new SystemWrapper.Microsoft.Win32.RegistryWrap(), loggerFactory), hosts),
                new FakeServerRoleProvider { InstallationRole = new ServerRole() }, hosts);
            var checker = new InternetConnectionChecker(loggerFactory, hostConfiguration, settings,
                new WebApiCommunicationHandler(new HttpRequestWithoutProxyFactory(), hostConfiguration));

            Assert.True(checker.CheckConnection());

            // Nothing answers at the catalog's address any more.
            listener.Close();
            Assert.False(checker.CheckConnection());
        }

        [Fact]
        public void BootstrappedAdministrationServiceResolvesTheSystemInfoDataProviderAndUpdateEngineComponents()
        {
            var bootstrapped = new[] { typeof(SystemInfoCollectorInstaller), typeof(DataProvidersInstallers), typeof(UpdateEngineInstaller) }
                .Select(t => t.Assembly).ToArray();
            var options = new Options();
            var hostConfiguration = new HostConfiguration { AppVersion = new Version(2024, 1, 0), CurrentCultureInfo = CultureInfo.CurrentCulture };
            using (var container = new WindsorContainer())
            {
                // The admin service's part (070's DiContainer and 068's InstallerInstaller): typed
                // factories, collections, options, host configuration, translator, scheduler and installer
                // paths; the catalog and registration hosts come from App.config.
                container.AddFacility<TypedFactoryFacility>();
                container.Kernel.Resolver.AddSubResolver(new CollectionResolver(container.Kernel));
                container.Register(
                    Component.For<IOptions>().Instance(options),
                    Component.For<IHostConfiguration>().Instance(hostConfiguration),
                    Component.For<ITranslator>().ImplementedBy<Translator>()
                        .DependsOn(Dependency.OnValue<ITranslationProvider>(new ResourceLoader(CultureInfo.CurrentCulture, new[] { CultureInfo.CurrentCulture })),
                            Dependency.OnValue<string[]>(new string[0])),
                    Component.For<System.Reactive.Concurrency.IScheduler>().Instance(System.Reactive.Concurrency.Scheduler.Immediate),
                    Component.For<IInstallerPathsProvider>().ImplementedBy<InstallerPathsProvider>(),
                    Component.For<ILazyComponentLoader>().Instance(new HostServicesLoader(bootstrapped)));

                UpdateEngineBootstrapper.AddRegistrations(container, isAdministrationService: true);

                // Each component of 051, 112 and 053 by its name and service; the stream writer is
                // built by PersistenceProvider's factory with the file's path, not resolved.
                var unresolved = container.Kernel.GetAssignableHandlers(typeof(object))
                    .Where(h => bootstrapped.Contains(h.ComponentModel.Implementation.Assembly))
                    .SelectMany(h => h.ComponentModel.Services.Select(service => new { h.ComponentModel.Name, service }))
                    .Where(c => c.service != typeof(IDisposableStreamWriter) && c.service != typeof(IProductCatalogFileWatcher) && !CanResolve(container, c.Name, c.service))
                    .Select(c => $"{c.Name} as {c.service.Name}")
                    .ToArray();
                Assert.Empty(unresolved);

                // In the admin service the catalog is served with JSON access over the caching provider.
                Assert.IsType<ProductCatalogProviderWithJsonAccessWrapper>(container.Resolve<IProductCatalogProvider>());
                Assert.IsType<CachingProductCatalogProvider>(container.Resolve<ICatalogCacheInvalidator>());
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

        public void Dispose() => listener.Close();
    }
}
