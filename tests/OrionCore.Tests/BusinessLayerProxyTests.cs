using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ServiceDirectory.Tests;
using Tests.Shared;
using ValteMex.ApiProxyFactory;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.BusinessLayer;
using ValteMex.Orion.ServiceDirectory;
using ValteMex.Orion.ServiceDirectory.Wcf;
using ValteMex.ServiceDirectory.LocalCache;
using ValteMex.ServiceDirectory.LocalCache.Dal;
using Xunit;
using ProtoEndpointDescriptor = ValteMex.ServiceDirectory.Client.Contract.ServiceEndpointDescriptor;
using ServiceDirectoryClient = ValteMex.ServiceDirectory.Client.ServiceDirectoryClient;

namespace OrionCore.Tests
{
    public class BusinessLayerProxyTests
    {
        /// <summary>
        /// The host's database: this machine is engine 1, the primary, with no slave engines.
        /// </summary>
        private sealed class OneEngine : IEngineDAL
        {
            public int GetMyEngineId() => 1;
            public int GetPrimaryEngineId() => 1;
            public IEnumerable<int> GetSlaveEnginesIds(int engineId) => new int[0];
            public void InsertEngineProperty(int engineId, string propertyName, string propertyType, string propertyValue) => throw new NotSupportedException();
            public Engine GetEngine(int engineId) => throw new NotSupportedException();
            public Engine GetEngine(string hostName, string ipAddress) => throw new NotSupportedException();
            public Engine GetEngineByProperty(string propertyName, string propertyValue) => throw new NotSupportedException();
            public Engine GetOrionEngine(int engineId) => throw new NotSupportedException();
            public IEnumerable<Engine> GetEngines() => throw new NotSupportedException();
            public string GetEnginePropertyValue(int engineId, string propertyName) => throw new NotSupportedException();
            public int CreateUpdateEngine(string serverName, string ipAddress) => throw new NotSupportedException();
            public int UpdateEngineInfo(int engineID, Dictionary<string, object> values, bool updateElements, bool interfacesAvailable) => throw new NotSupportedException();
            public int UpdateEngineInfo(int engineID, Dictionary<string, object> values, bool updateElements, bool interfacesAvailable, bool updateKeepAlive) => throw new NotSupportedException();
            public void UpdateEngineProperty(int engineId, string propertyName, string propertyType, string propertyValue) => throw new NotSupportedException();
            public int CreateEngine(string serverName, string serverType) => throw new NotSupportedException();
        }

        [Fact]
        public async Task BusinessLayerProxyOpensItsChannelToTheEngineEndpointOn127001()
        {
            // The Core business-layer server is not in the tree: this listener takes the net.tcp
            // preamble of the channel the proxy opens and hangs up.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var server = Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var buffer = new byte[8192];
                    int n = client.GetStream().Read(buffer, 0, buffer.Length);
                    listener.Stop();
                    return Encoding.UTF8.GetString(buffer, 0, n);
                }
            });

            OrionCertificate.Ensure();
            var productCache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "Orion");
            var clientCache = Path.Combine(Path.GetTempPath(), "valtemex-bl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(clientCache);
            using (var host = new ServiceDirectoryHost(productCache))
            using (var directory = new ServiceDirectoryClient(host.Directory,
                       new ServiceDirectoryLocalCache(new JsonServiceDirectoryLocalCacheDal(clientCache, "serviceDirectory.json", true))))
            {
                await directory.RegisterAsync("Core.BusinessLayer", CoreBusinessLayerConfiguration.GetLogicalInstanceId(1), new Version(1, 0), new[]
                {
                    new ProtoEndpointDescriptor
                    {
                        ServiceEndpointProperties = new Dictionary<string, object> { ["isStreamed"] = false },
                        ConnectionDescriptor = new NetTcpConnectionDescriptor { Hostname = "127.0.0.1", Port = port, EndpointPath = "/Orion/Core/BusinessLayer", PortSharing = false }
                    }
                });
                try
                {
                    var creator = new CoreBusinessLayerApiProxyCreator(
                        new CoreBusinessLayerApiProxyFactory(ServiceProxyFactory.Instance, CoreBusinessLayerBindingProvider.Instance, new OneEngine()));

                    // The listener does not answer, so the connection check that follows the channel fails.
                    Assert.ThrowsAny<ApiProxyException>(() => creator.Create(ex => { }, 1));
                }
                finally
                {
                    await directory.UnregisterAsync("Core.BusinessLayer", CoreBusinessLayerConfiguration.GetLogicalInstanceId(1));
                }
            }

            Assert.Contains($"net.tcp://127.0.0.1:{port}/Orion/Core/BusinessLayer", await server);
        }
    }
}
