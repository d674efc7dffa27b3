/*
 * Windsor installer that registers the topology diagnostics repositories, the WCF proxy factories,
 * the exporter, the update broker, the DbPoller and its notifying filter, and every Web API
 * controller in this assembly.
 */
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Filters;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using ValteMex.Administration.Contract.WCF;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Attributes;
using ValteMex.Orion.TopologyDiagnostics.WebApi.DataAccess;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Services;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi
{
    public class TopologyDiagnosticsApiInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // Components registered without a lifestyle use Windsor's default singleton, so one
            // DbPoller, one UpdateBroker and one of each repository are shared.
            container.Register(
                Component.For<IActiveDiagnosticResultsRepository>()
                    .ImplementedBy<ActiveDiagnosticResultsRepository>());
            container.Register(
                Component.For<INodesRepository>()
                    .ImplementedBy<NodesRepository>());

            container.Register(Component.For<IProxyFactory>().ImplementedBy<ProxyFactory>());
            container.Register(
                Component.For<IActiveDiagnosticsServiceProxyFactory>().ImplementedBy<ActiveDiagnosticsServiceProxyFactory>());

            container.Register(
                Component.For<IActiveDiagnosticsExporter>()
                    .ImplementedBy<ActiveDiagnosticsExporter>());

            container.Register(
                Component.For<IUpdateBroker>()
                    .ImplementedBy<UpdateBroker>());

            container.Register(Component.For<IFilter>().ImplementedBy<NotifyDbPollerFilter>());
            // Registered as its own type rather than an interface, so consumers depend on the
            // concrete DbPoller.
            container.Register(Component.For<DbPoller>());

            // Controllers are scoped, getting a new instance per scope instead of the singleton
            // default.
            container.Register(
                Classes.FromAssembly(Assembly.GetExecutingAssembly()).BasedOn<ApiController>().LifestyleScoped());
        }
    }
}
