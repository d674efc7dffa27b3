using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using ValteMex.ApiProxyFactory;
using ValteMex.Orion.ServiceDirectory;
using ValteMex.Orion.ServiceDirectory.Wcf;
using ValteMex.ServiceDirectory.LocalCache;
using ValteMex.ServiceDirectory.LocalCache.Dal;
using Xunit;
using ProtoEndpointDescriptor = ValteMex.ServiceDirectory.Client.Contract.ServiceEndpointDescriptor;
using ServiceDirectoryClient = ValteMex.ServiceDirectory.Client.ServiceDirectoryClient;

namespace ServiceDirectory.Tests
{
    [ServiceContract]
    public interface IEcho
    {
        [OperationContract]
        string Echo(string text);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class EchoService : IEcho
    {
        public string Echo(string text) => "echo: " + text;
    }

    public class ServiceDirectoryTests
    {
        /// <summary>
        /// Where ServiceDirectoryClientFactory (and so ServiceProxyFactory.Instance) reads the directory's local cache.
        /// </summary>
        private static readonly string ProductCacheFolder =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "Orion");

        private static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "valtemex-sd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static ServiceDirectoryClient CreateClient(ServiceDirectoryHost host, string cacheFolder) =>
            new ServiceDirectoryClient(host.Directory,
                new ServiceDirectoryLocalCache(new JsonServiceDirectoryLocalCacheDal(cacheFolder, "serviceDirectory.json", true)));

        private static ProtoEndpointDescriptor Endpoint(int port, string role) => new ProtoEndpointDescriptor
        {
            ServiceEndpointProperties = new Dictionary<string, object> { ["role"] = role },
            ConnectionDescriptor = new NetTcpConnectionDescriptor { Hostname = "127.0.0.1", Port = port, EndpointPath = "/Test/Echo", PortSharing = false }
        };

        [Fact]
        public async Task Client_registers_queries_and_unregisters_an_endpoint()
        {
            var folder = NewFolder();
            using (var host = new ServiceDirectoryHost(folder))
            using (var client = CreateClient(host, folder))
            {
                await client.RegisterAsync("Test.Echo", "A", new Version(1, 2), new[] { Endpoint(4001, "main"), Endpoint(4002, "backup") });

                var found = (await client.QueryAsync("Test.Echo", "A", new Dictionary<string, object> { ["role"] = "backup" })).ToList();

                var result = Assert.Single(found);
                Assert.Equal(new Version(1, 2), result.ServiceInstanceVersion);
                var connection = Assert.IsType<NetTcpConnectionDescriptor>(result.ConnectionDescriptor);
                Assert.Equal(4002, connection.Port);

                await client.UnregisterAsync("Test.Echo", "A");

                // The client learns of the change when the file watcher reports the directory's new cache file.
                var deadline = DateTime.UtcNow.AddSeconds(10);
                while ((await client.QueryAsync("Test.Echo", "A")).Any() && DateTime.UtcNow < deadline)
                {
                    await Task.Delay(50);
                }
                Assert.Empty(await client.QueryAsync("Test.Echo", "A"));
            }
        }

        [Fact]
        public async Task Registering_no_endpoints_on_one_server_keeps_the_instance_of_the_other_server()
        {
            var folder = NewFolder();
            using (var host = new ServiceDirectoryHost(folder))
            {
                var endpoint = new ValteMex.ServiceDirectory.Contract.ServiceEndpointDescriptor
                {
                    ServiceEndpointProperties = new Dictionary<string, object> { ["role"] = "main" },
                    ConnectionType = "NetTcp",
                    ConnectionProperties = new Dictionary<string, object>()
                };
                await host.Directory.RegisterAsync("1", "Test.Shared", "A", new Version(1, 0), new[] { endpoint });
                await host.Directory.RegisterAsync("2", "Test.Shared", "A", new Version(1, 0), new[] { endpoint });

                await host.Directory.RegisterAsync("2", "Test.Shared", "A", new Version(1, 0), new ValteMex.ServiceDirectory.Contract.ServiceEndpointDescriptor[0]);

                var cache = new ServiceDirectoryLocalCache(new JsonServiceDirectoryLocalCacheDal(folder, "serviceDirectory.json", true));
                Assert.Equal("1", Assert.Single(cache.Query("Test.Shared", "A", null)).ServerId);
            }
        }

        [Fact]
        public async Task Directory_refuses_a_registration_without_service_id()
        {
            var folder = NewFolder();
            using (var host = new ServiceDirectoryHost(folder))
            using (var client = CreateClient(host, folder))
            {
                await Assert.ThrowsAsync<FaultException>(() => client.RegisterAsync(" ", "A", new Version(1, 0), new[] { Endpoint(4001, "main") }));
            }
        }

        [Fact]
        public async Task Service_proxy_calls_the_service_found_in_the_directory_over_net_tcp()
        {
            var port = global::Shared.FreePort.OnLoopback();
            var echoHost = new ServiceHost(new EchoService());
            echoHost.AddServiceEndpoint(typeof(IEcho), ServiceDirectoryHost.PlainNetTcpBinding(), $"net.tcp://127.0.0.1:{port}/Test/Echo");
            echoHost.Open();
            try
            {
                using (var host = new ServiceDirectoryHost(ProductCacheFolder))
                using (var client = CreateClient(host, NewFolder()))
                {
                    await client.RegisterAsync("Test.Echo", "B", new Version(1, 0), new[] { Endpoint(port, "main") });
                    await client.RegisterAsync("Test.Twice", "1", new Version(1, 0), new[] { Endpoint(port, "main") });
                    await client.RegisterAsync("Test.Twice", "2", new Version(1, 0), new[] { Endpoint(port, "main") });

                    using (var proxy = ServiceProxyFactory.Instance.CreateApiProxy<IEcho>(Query("Test.Echo")))
                    {
                        Assert.Equal("echo: hi", proxy.Api.Echo("hi"));
                    }

                    // Two instances match and the query names no resolver.
                    using (var proxy = ServiceProxyFactory.Instance.CreateApiProxy<IEcho>(Query("Test.Twice")))
                    {
                        var error = Assert.ThrowsAny<ApiProxyException>(() => proxy.Api.Echo("hi"));
                        Assert.Contains("Ambiguous", error.Message + error.InnerException?.Message);
                    }

                    await client.UnregisterAsync("Test.Echo", "B");
                    await client.UnregisterAsync("Test.Twice", "1");
                    await client.UnregisterAsync("Test.Twice", "2");
                }
            }
            finally
            {
                echoHost.Abort();
            }
        }

        private static ServiceDirectoryQuery Query(string serviceId) => new ServiceDirectoryQuery(serviceId)
        {
            ConnectionRetryTimeout = TimeSpan.Zero,
            WcfChannelFactoryDecorator = (channelFactory, _, __) => ServiceDirectoryHost.WithoutTransactionFlow(channelFactory)
        };
    }
}
