using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Reflection;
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
    [Collection(nameof(ServiceOptions))]
    public class WebHostTests
    {
        [Fact]
        public void RoutesAnswerASignedInRequestOnTheWebHost()
        {
            // The options and the container as Program.Main builds them for "-noservice"; the main
            // poller, which the service reads from the database, is named on the command line.
            var options = ServiceOptions.FromCommandLine("-noservice", "-MainPollerHostname=" + Environment.MachineName);
            ServiceContainer.CreateContainer();
            ServiceContainer.Initialize(() => { }, options, true);

            // The host's part: the forms cookie name that the web host reads needs an application
            // path, which Mono takes from the ASP.NET host's domain data.
            // Reading it there puts Mono's web configuration in place of the app.config for good; the
            // app.config's is put back for the tests that run after this one.
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            object appConfigSystem = configSystem.GetValue(null);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            string cookieName = FormsAuthentication.FormsCookieName;
            AppDomain.CurrentDomain.SetData(".appVPath", null);
            configSystem.SetValue(null, appConfigSystem);
            // A sign-in ticket as the web downloader saves it.
            ServiceContainer.Resolve<IAuthenticationService>().SaveCookie("ticket-1", DateTime.Now.AddMinutes(5));

            int port = global::Shared.FreePort.OnLoopback();

            var hostConfiguration = ServiceContainer.Resolve<IHostConfiguration>();
            string site = $"http://127.0.0.1:{port}";
            string routes = $"{site}/{hostConfiguration.PortShareAddress}/api/services/";
            using (var owinService = ServiceContainer.Resolve<IOwinService>())
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                owinService.Start(new[] { new WebPortBinding("http", port, "127.0.0.1") }, hostConfiguration.PortShareAddress);

                var unsigned = client.GetAsync(routes + "get").Result;
                Assert.Equal(HttpStatusCode.Unauthorized, unsigned.StatusCode);

                var request = new HttpRequestMessage(HttpMethod.Get, routes + "get");
                request.Headers.Add("Cookie", cookieName + "=ticket-1");
                var response = client.SendAsync(request).Result;
                string body = response.Content.ReadAsStringAsync().Result;

                Assert.True(response.StatusCode == HttpStatusCode.OK, body);
                Assert.Equal("[]", body);

                Func<string, HttpResponseMessage> get = route =>
                {
                    var signed = new HttpRequestMessage(HttpMethod.Get, $"{site}/{hostConfiguration.PortShareAddress}/api/{route}");
                    signed.Headers.Add("Cookie", cookieName + "=ticket-1");
                    return client.SendAsync(signed).Result;
                };

                // A named service's start and stop answer at once, its restart once the stops are done;
                // no such service is found here, and each failure is only logged.
                foreach (var operation in new[] { "start", "stop", "restart" })
                {
                    Assert.Equal(HttpStatusCode.NoContent, get("services/" + operation + "?serviceName=ValteMexNoSuchService").StatusCode);
                }

                // The main poller is not in a centralized upgrade: the update page of this site.
                var redirection = get("redirection/updatePageRedirection");
                Assert.Equal(HttpStatusCode.Found, redirection.StatusCode);
                Assert.Equal(new Uri(site + "/ui/ha/deployment/update"), redirection.Headers.Location);

                // The SWA update routes ask the main poller's secure admin service manager over
                // net.tcp; none listens here, and the failure comes back as the error response.
                foreach (var route in new[] { "isSwaUpdateRunning", "isSwaUpToDate", "tryRunSwaUpdate", "getSwaUpdateStatus" })
                {
                    var swaUpdate = get("swaupdate/" + route);
                    Assert.Equal(HttpStatusCode.InternalServerError, swaUpdate.StatusCode);
                    Assert.Contains("Connection refused", swaUpdate.Content.ReadAsStringAsync().Result);
                }

                // 068's installer controllers: the installation summary of a fresh main server, the
                // installer's own update (none started) and the localization script with the branding.
                var summary = get("installer/summary");
                Assert.Equal(HttpStatusCode.OK, summary.StatusCode);
                Assert.Contains("\"MainServerInstallation\":true", summary.Content.ReadAsStringAsync().Result);
                Assert.Contains("\"status\":\"Stopped\"", get("autoupdate").Content.ReadAsStringAsync().Result);
                Assert.Contains("\"PlatformString\":\"ValteMex Platform\"", get("l10n/get").Content.ReadAsStringAsync().Result);
            }
        }
    }
}
