using System;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Extensions.Caching.Memory;
using ValteMex.Data;
using ValteMex.Orion.Feature.Client;
using ValteMex.Orion.Feature.Client.Caching;
using ValteMex.Orion.Feature.Client.Context;
using ValteMex.Orion.Feature.Client.IoC;
using ValteMex.Orion.Feature.Client.Service;
using ValteMex.Orion.Licensing.Client;
using Tests.Shared;
using Xunit;

namespace OrionLicensing.Tests
{
    /// <summary>
    /// Named by the SWConnectionStringProvider setting in App.config: a SQL Server address on this
    /// machine where nothing listens.
    /// </summary>
    public class UnreachableSqlServer : IConnectionStringProvider
    {
        public string ConnectionString { get; set; } = "Data Source=127.0.0.1,1;Initial Catalog=ValteMex;User ID=sa;Password=secret;Connect Timeout=1";
    }

    public class FeatureClientTests
    {
        /// <summary>
        /// The host's part: the cache that the feature client's container hands the service factory.
        /// </summary>
        private sealed class HostCache : ICacheProvider
        {
            public readonly MemoryCache Cache = new MemoryCache(new MemoryCacheOptions());

            public IMemoryCache GetCache() => Cache;

            public IMemoryCache GetCache(FeatureContext context) => Cache;
        }

        [Fact]
        public void BuiltFeatureClientAgainstNoLicenceServer_FailsAndEnablesNothing()
        {
            // As the feature managers build it: the client asks the feature server, whose host it
            // looks up in the Orion database (the setting names 127.0.0.1, where nothing listens).
            using (var builder = new FeatureClientBuilder())
            {
                IFeatureClient client = builder.BuildClient();
                Assert.Throws<SqlException>(() => client.GetFeatures());
                Assert.False(client.IsEnabled(new[] { "Core.FeatureManager.Features.PollingEngine" }, FilterOptions.DoNotThrow));
            }
        }

        [Fact]
        public void FeatureServiceAgainstNoLicenceServer_FailsWithoutFeatures()
        {
            // The factory looks the licence server up in the Orion database first; there is none
            // here, so it stops there, hands out no client and caches no host.
            var cache = new HostCache();
            Assert.Throws<SqlException>(() => new FeatureProviderServiceFactory(cache).Create());
            Assert.Equal(0, cache.Cache.Count);

            // With the address that lookup gives (this machine, on a port where nothing listens),
            // the proxy the factory builds fails to open its channel and no feature comes back.
            // Mono's net.tcp transport reports the refusal as a SocketException, which the channel
            // proxy does not count as a channel failure, so it does not retry.
            var port = global::Shared.FreePort.OnLoopback();
            OrionCertificate.Ensure();
            using (var proxy = ProxyConfiguration.CreateProxy<IFeatureProviderService>(new Uri($"net.tcp://127.0.0.1:{port}/orion/licensing/featureserver")))
            {
                // Mono's client leaves a completed transaction scope on the thread whose channel was
                // refused, so the call gets a thread of its own and later tests don't inherit it.
                Exception error = null;
                var call = new Thread(() =>
                {
                    try { proxy.Invoke(service => service.GetFeatures(OrionServerLicenseContext.FullLicenseContext)); }
                    catch (Exception e) { error = e; }
                });
                call.Start();
                call.Join();
                var ex = Assert.IsType<SocketException>(error);
                Assert.Equal(SocketError.ConnectionRefused, ex.SocketErrorCode);
            }
        }
    }
}
