using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Castle.DynamicProxy;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.Resolvers;
using Castle.Windsor;
using ValteMex.Administration.Common.Fakes;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.DataProviders.Refresh;
using ValteMex.Administration.InstallExecutor;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdateEngine;
using ValteMex.Administration.Utils;
using ValteMex.ReleaseManagement.Model;
using Xunit;

namespace Administration.Tests
{
    public class UpdateEngineTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Uri catalogUri;

        public UpdateEngineTests()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var prefix = $"http://127.0.0.1:{((IPEndPoint)socket.LocalEndpoint).Port}/";
            socket.Stop();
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

        public void Dispose() => listener.Close();
    }
}
