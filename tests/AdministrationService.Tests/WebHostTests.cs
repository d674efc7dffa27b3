using System;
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
using Xunit;

namespace AdministrationService.Tests
{
    public class WebHostTests
    {
        [Fact]
        public void ServicesRouteAnswersASignedInRequestOnTheWebHost()
        {
            // The options and the container as Program.Main builds them for "-noservice".
            var options = new Options();
            options.AddOptionsOverride(new AppConfigOptions());
            options.AddOptionsOverride(new CentralizedOptions());
            options.AddOptionsOverride(new CommandLineOptions(new[] { "-noservice" }));
            options.AddOptionsOverride(new RegistryOptions(new RegistryProvider(new RegistryWrap(), type => new ValteMexLogAdapter(type))));
            options.AddOptionsOverride(new CalculatedOptions(options));
            ServiceContainer.Initialize(() => { }, options, true);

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
