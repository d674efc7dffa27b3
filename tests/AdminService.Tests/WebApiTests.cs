using System.Net;
using System.Net.Http;
using System.Text;
using Castle.DynamicProxy;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Orion.HealthPage.WebApi.Controllers;
using ValteMex.Orion.HealthPage.WebApi.DataAccess;
using ValteMex.Orion.HealthPage.WebApi.Hubs;
using ValteMex.Orion.HealthPage.WebApi.Services;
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
            // The components of 119's installer (left out until 067 builds) that its
            // ActiveDiagnosticsController takes; the translator is only read for category names.
            var container = new WindsorContainer();
            container.Register(
                Component.For<ITranslator>().Instance(new ProxyGenerator().CreateInterfaceProxyWithoutTarget<ITranslator>()),
                Component.For<IWcfEndpointHelper>().ImplementedBy<WcfEndpointHelper>(),
                Component.For<IProxyFactory>().ImplementedBy<ProxyFactory>(),
                Classes.FromAssemblyContaining<ActiveDiagnosticsController>().IncludeNonPublicTypes()
                    .InSameNamespaceAs<ICategoryRepository>().WithServiceDefaultInterfaces(),
                Component.For<ActiveDiagnosticsProxyFactory>(),
                Component.For<HealthPage.IUpdateBroker>().ImplementedBy<HealthPage.UpdateBroker>(),
                Component.For<TestListPoller>(),
                Component.For<DbPoller>(),
                Component.For<System.Web.Http.Filters.IFilter>().ImplementedBy<NotifyDbPollerFilter>(),
                Component.For<ActiveDiagnosticsController>().LifestyleScoped());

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
