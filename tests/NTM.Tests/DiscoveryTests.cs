using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Discovery;
using ValteMex.NTM.Discovery.Interfaces;
using ValteMex.NTM.Discovery.Models;
using ValteMex.Orion.Core.DiscoveryPlugin.Activities;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Discovery.Contract.Enums;
using Xunit;

namespace NTM.Tests
{
    [Collection(SnmpdOnAgentPort.Collection)]
    public class DiscoveryTests : IClassFixture<SnmpdOnAgentPort>, IDisposable
    {
        private readonly string _mapFile = Path.Combine(Path.GetTempPath(), "ntm-disc-" + Guid.NewGuid().ToString("N") + ".ntm");

        public void Dispose()
        {
            File.Delete(_mapFile);
        }

        private IDiscoveryRun DiscoverLocalhost(string community, DirectDataAccessorsFactory factory)
        {
            var configuration = new NTMDiscoveryJobConfiguration
            {
                IPRanges = { new IpAddressRange("127.0.0.1", "127.0.0.1") },
                ValidCredentials = { new SnmpCredentialsV2 { Name = "lab", Community = community } }
            };
            var run = new DiscoveryEngine(configuration, factory).RunDiscovery(null);
            Assert.True(run.WaitObject.WaitOne(TimeSpan.FromMinutes(2)));
            return run;
        }

        private T InMap<T>(Func<DirectDataAccessorsFactory, T> read, string community, out IDiscoveryRun run)
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "NTMMap.sql"), () => null))
            {
                provider.CreateTargetDatabase();
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));
                run = DiscoverLocalhost(community, factory);
                return read(factory);
            }
        }

        [Fact]
        public void DiscoveryOfARangeStoresTheAgentsNodeAndItsInterfacesInTheMap()
        {
            IDiscoveryRun run;
            var stored = InMap(factory => Tuple.Create(
                factory.GetDataAccessor<IDiscoveredNodesDataAccessor>().GetAllNodes(),
                factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>().GetAllInterfaces()), "public", out run);

            var node = Assert.Single(stored.Item1);
            Assert.Equal("127.0.0.1", node.IPAddress.ToString());
            Assert.Equal(System.Net.Dns.GetHostName(), node.SysName);
            Assert.StartsWith("1.3.6.1.4.1.8072.", node.SysObjectId);
            var lo = Assert.Single(stored.Item2, i => i.InterfaceName == "lo");
            Assert.Equal(node.NodeID, lo.DiscoveredNodeId);
            Assert.Equal(24, lo.InterfaceType);
            Assert.Equal(Directory.GetFileSystemEntries("/sys/class/net").Length, stored.Item2.Count);
        }

        [Fact]
        public void WrongCommunityStoresNoNodeAndReportsTheSnmpErrorOnTheEndpoint()
        {
            IDiscoveryRun run;
            var nodes = InMap(factory => factory.GetDataAccessor<IDiscoveredNodesDataAccessor>().GetAllNodes(), "wrong", out run);

            Assert.Empty(nodes);
            var endpoint = Assert.Single(run.DiscoveryResult.Endpoints);
            Assert.Empty(endpoint.Protocols);
            var detection = Assert.Single(endpoint.ActivityResults, result => result.ActivityType == typeof(SnmpDetection));
            Assert.Equal(DiscoveryOutcome.NotDiscovered, detection.Outcome);
            Assert.False(string.IsNullOrEmpty(detection.Message));
        }
    }
}
