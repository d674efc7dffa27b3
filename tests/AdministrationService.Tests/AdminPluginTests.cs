using System.Linq;
using System.Net.Sockets;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils;
using Xunit;

namespace AdministrationService.Tests
{
    [Collection(nameof(ServiceOptions))]
    public class AdminPluginTests
    {
        [Fact]
        public void TheDiagnosticsServicePlugInOpensItsNetTcpEndpointOnThisMachine()
        {
            var options = ServiceOptions.FromCommandLine("-noservice");
            // An installation has the ValteMex-Orion certificate that the service hosts present.
            global::Tests.Shared.OrionCertificate.Ensure();
            ServiceContainer.CreateContainer();
            ServiceContainer.Initialize(() => { }, options, true);

            // Services.Start's plug-in start after its wait for the database: each registered
            // factory creates its plug-in, which is started.
            IAdminPluginFactory[] factories = null;
            ServiceContainer.RegisterDependencyContainer(container => factories = container.ResolveAll<IAdminPluginFactory>());
            var factory = factories.Single(f => f.Name == "ValteMex.Administration.DiagnosticsService.DiagnosticsServicePlugin");
            Assert.True(factory.RequiresOrion);

            using (var plugin = factory.Create())
            {
                plugin.Start();

                // net.tcp://<machine name>:17777/orion/AdminService/DiagnosticsService/IDiagnosticsService
                using (var client = new TcpClient(System.Environment.MachineName, 17777))
                {
                    Assert.True(client.Connected);
                }
            }
        }
    }
}
