using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Web.Security;
using ValteMex.Administration.Common.Host;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.OWIN;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Utils.Logger;
using ValteMex.Administration.Utils.Registry;
using SystemWrapper.Microsoft.Win32;
using Castle.MicroKernel;
using Castle.MicroKernel.ComponentActivator;
using Castle.MicroKernel.Handlers;
using Castle.MicroKernel.Lifestyle;
using Castle.MicroKernel.Resolvers;
using Castle.Windsor;
using Xunit;

namespace AdministrationService.Tests
{
    public class WebHostTests
    {
        private static readonly Lazy<bool> initialized = new Lazy<bool>(() =>
        {
            // The options and the container as Program.Main builds them for "-noservice".
            var options = new Options();
            options.AddOptionsOverride(new AppConfigOptions());
            options.AddOptionsOverride(new CentralizedOptions());
            options.AddOptionsOverride(new CommandLineOptions(new[] { "-noservice" }));
            options.AddOptionsOverride(new RegistryOptions(new RegistryProvider(new RegistryWrap(), type => new ValteMexLogAdapter(type))));
            options.AddOptionsOverride(new CalculatedOptions(options));
            ServiceContainer.Initialize(() => { }, options, true);
            return true;
        });

        [Fact]
        public void ServiceContainerResolvesTheComponentsOfTheAdministrationLibraries()
        {
            _ = initialized.Value;
            // The parts whose Windsor installers Main's container runs (025 directly, 053's
            // bootstrapper with 115, 022, 051, 112, 060, 009 through 068, 084 through 068).
            var parts = new[] { typeof(ValteMex.Administration.Common.CommonInstaller), typeof(ValteMex.Administration.UpdateEngine.UpdateEngineInstaller),
                    typeof(UtilsInstaller), typeof(ValteMex.Administration.Parser.ParserInstaller), typeof(ValteMex.Administration.SystemInfoCollector.SystemInfoCollectorInstaller),
                    typeof(ValteMex.Administration.DataProviders.DataProvidersInstallers), typeof(ValteMex.Administration.UpdatePathResolver.UpdatePathResolverInstaller),
                    typeof(ValteMex.Administration.InstallExecutor.InstallExecutorInstaller), typeof(ValteMex.Administration.Downloader.DownloaderInstaller) }
                .Select(t => t.Assembly).ToArray();
            // Built by their factories with call-time arguments (the logger's type, the executor type, the file path,
            // the source address, the downloader control). FileCatalog takes such a logger and nothing
            // resolves it (its callers use FileCatalog.Instance).
            var notResolvedAlone = new[] { "ValteMexLogAdapter", "InstallMessageNotifier", "InstallMessageProcessor", "StreamWriterWrapper", "DownloadTask", "DownloadRequest", "UniversalDownloader", "FileCatalog" };
            string[] unresolved = null;
            ServiceContainer.RegisterDependencyContainer(container =>
            {
                using (container.BeginScope())
                {
                    unresolved = container.Kernel.GetAssignableHandlers(typeof(object))
                        .Where(h => parts.Contains(h.ComponentModel.Implementation.Assembly) && !notResolvedAlone.Contains(h.ComponentModel.Implementation.Name))
                        .SelectMany(h => h.ComponentModel.Services.Where(s => !s.ContainsGenericParameters).Select(service => new { h.ComponentModel.Name, service }))
                        .Where(c => !CanResolve(container, c.Name, c.service))
                        .Select(c => $"{c.Name} as {c.service.Name}")
                        .ToArray();
                }
            });

            Assert.Empty(unresolved);
        }

        private static bool CanResolve(IWindsorContainer container, string name, Type service)
        {
            try
            {
                container.Resolve(name, service);
                return true;
            }
            catch (Exception e) when (e is ComponentResolutionException || e is HandlerException || e is DependencyResolverException || e is ComponentActivatorException)
            {
                Console.WriteLine($"{name}: {e.Message} {e.InnerException?.InnerException}");
                return false;
            }
        }

        [Fact]
        public void ServicesRouteAnswersASignedInRequestOnTheWebHost()
        {
            _ = initialized.Value;

            // The host's part: the forms cookie name that the web host reads needs an application
            // path, which Mono takes from the ASP.NET host's domain data.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            // A sign-in ticket as the web downloader saves it.
            ServiceContainer.Resolve<IAuthenticationService>().SaveCookie("ticket-1", DateTime.Now.AddMinutes(5));

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var hostConfiguration = ServiceContainer.Resolve<IHostConfiguration>();
            string routes = $"http://127.0.0.1:{port}/{hostConfiguration.PortShareAddress}/api/services/";
            using (var owinService = ServiceContainer.Resolve<IOwinService>())
            using (var client = new HttpClient())
            {
                owinService.Start(new[] { new WebPortBinding("http", port, "127.0.0.1") }, hostConfiguration.PortShareAddress);

                var unsigned = client.GetAsync(routes + "get").Result;
                Assert.Equal(HttpStatusCode.Unauthorized, unsigned.StatusCode);

                var request = new HttpRequestMessage(HttpMethod.Get, routes + "get");
                request.Headers.Add("Cookie", FormsAuthentication.FormsCookieName + "=ticket-1");
                var response = client.SendAsync(request).Result;
                string body = response.Content.ReadAsStringAsync().Result;

                Assert.True(response.StatusCode == HttpStatusCode.OK, body);
                Assert.Equal("[]", body);
            }
        }
    }
}
