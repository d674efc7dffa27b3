using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Orion.TopologyDiagnostics.WebApi;
using Xunit;
using HealthPage = ValteMex.Orion.HealthPage.WebApi;

namespace AdminService.Tests
{
    public class WebApiTests
    {
        private static StringContent Json(string json) => new StringContent(json, Encoding.UTF8, "application/json");

        [Fact]
        public void TopologyDiagnosticsRoutesAnswerOnTheWebHost()
        {
            // As the administration service installs it (AdministrationInstaller, DiContainer).
            var container = new WindsorContainer();
            container.Register(Component.For<IWcfEndpointHelper>().ImplementedBy<WcfEndpointHelper>());
            container.Install(new TopologyDiagnosticsApiInstaller());

            using (var host = new WebHost(container))
            {
                var node = host.Client.GetAsync("api/topologydiagnostics/nodes/0").Result;
                Assert.Equal(HttpStatusCode.BadRequest, node.StatusCode);

                var run = host.Client.PostAsync("api/topologydiagnostics/tests/run", Json("null")).Result;
                Assert.Equal(HttpStatusCode.BadRequest, run.StatusCode);
                Assert.Contains("Null runInfos received.", run.Content.ReadAsStringAsync().Result);
            }
        }

        [Fact]
        public void HealthPageRoutesAnswerOnTheWebHost()
        {
            // As the administration service installs it (AdministrationInstaller, DiContainer).
            var container = new WindsorContainer();
            container.Register(
                Component.For<IWcfEndpointHelper>().ImplementedBy<WcfEndpointHelper>(),
                Component.For<IProxyFactory>().ImplementedBy<ProxyFactory>(),
                Component.For<ValteMex.Administration.Contract.IHostConfiguration>().Instance(
                    new ValteMex.Administration.Common.HostConfiguration { HostName = Environment.MachineName, CurrentCultureInfo = CultureInfo.CurrentCulture }));
            container.Install(new HealthPage.HealthPageApiInstaller());

            using (var host = new WebHost(container))
            {
                var none = host.Client.PostAsync("api/healthpage/ad/tests/silence", Json("null")).Result;
                Assert.Equal(HttpStatusCode.BadRequest, none.StatusCode);
                Assert.Contains("Null testIds received.", none.Content.ReadAsStringAsync().Result);

                // Malformed test ids are skipped: nothing is silenced and the answer lists nothing.
                var malformed = host.Client.PostAsync("api/healthpage/ad/tests/unsilence", Json("[\"no-such-test\"]")).Result;
                Assert.Equal(HttpStatusCode.OK, malformed.StatusCode);
                Assert.Equal("[]", malformed.Content.ReadAsStringAsync().Result);
            }
        }
    }
}
