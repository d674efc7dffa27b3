using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Data;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials.Credentials;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.DAL;
using ValteMex.Orion.Orchestrators.Common.Enums;
using ValteMex.Orion.Orchestrators.Common.Models;
using ValteMex.Orion.Orchestrators.Meraki.Api;
using ValteMex.Orion.Orchestrators.Meraki.Common;
using ValteMex.Orion.Orchestrators.VeloCloud.Api;
using ValteMex.Orion.Orchestrators.VeloCloud.Common;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Common.Models;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers;
using ValteMex.Topology.Pollers.API;
using ValteMex.Topology.Pollers.Inventory;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.SNMP;
using ValteMex.Topology.Pollers.Settings;
using Xunit;

namespace Orchestrators.Tests
{
    /// <summary>
    /// Named by the SWConnectionStringProvider setting in App.config: a SQL Server address on this
    /// machine where nothing listens.
    /// </summary>
    public class UnreachableSqlServer : IConnectionStringProvider
    {
        public string ConnectionString { get; set; } = "Data Source=127.0.0.1,1;Initial Catalog=ValteMex;User ID=sa;Password=secret;Connect Timeout=1";
    }

    /// <summary>
    /// 081's SD-WAN topology pollers against the orchestrators on 127.0.0.1: the pollers managers'
    /// inventory of a node, then the layer-2 wrapper polling the pollers it found.
    /// </summary>
    [Collection(OrchestratorApiTests.Orchestrator.Collection)]
    public class SdWanPollersTests : IClassFixture<SdWanPollersTests.Orchestrators>
    {
        public sealed class Orchestrators : OrchestratorApiTests.Orchestrator
        {
            // The inventory and the polls ask VeloCloud more than the four requests an hour of the rate-limit test.
            public Orchestrators() : base(100)
            {
            }
        }

        /// <summary>
        /// The Orion database's orchestrator row of one node (the managers read no other).
        /// </summary>
        private sealed class NodeOrchestrator : IOrchestratorDAL
        {
            private readonly NodeOrchestratorInfo info;

            public NodeOrchestrator(NodeOrchestratorInfo info) => this.info = info;

            public NodeOrchestratorInfo GetNodeOrchestratorInfo(int nodeId) => nodeId == info.NodeId ? info : null;
            public IEnumerable<Orchestrator> GetOrchestrators() => throw new NotSupportedException();
            public IEnumerable<Orchestrator> GetOrchestrators(params OrchestratorType[] orchestratorType) => throw new NotSupportedException();
            public Orchestrator GetOrchestrator(int nodeId) => throw new NotSupportedException();
            public bool IsOrchestratorNode(int nodeId) => throw new NotSupportedException();
            public bool HasRateLimitReached(int nodeId) => throw new NotSupportedException();
            public IEnumerable<string> GetOrchestratorNodesUniqueIds(int nodeId) => throw new NotSupportedException();
        }

        /// <summary>
        /// The poller engine's part: the layer-2 wrapper with its plan, the node's orchestrator and its SNMP interfaces.
        /// </summary>
        private static Layer2TopologyResults PollLayer2(Layer2TopologyPollerSettings plan)
        {
            var wrapper = PollerFactory.GetInstance().CreatePoller(Layer2Topology.PollerType);
            return Assert.IsType<Layer2TopologyResults>(wrapper.DoPoll(new SnmpGlobalSettings(), new SnmpSettings(), plan, new SnmpCredentialsV2()));
        }

        [Fact]
        public void MerakiApplianceGetsItsApiPollersWhoseWrapperPollsVlansPortsAndNeighbours()
        {
            var info = new NodeOrchestratorInfo
            {
                NodeId = 5,
                DeviceId = "Q2XX-0002",
                Orchestrator = new Orchestrator { Type = OrchestratorType.Meraki, OrganizationId = "o2", Credential = new UsernamePasswordCredential { Password = "good-key" } }
            };
            var manager = new MerakiPollersManager(new PollersDAL(), new NodeOrchestrator(info), new ClientAPIFactory(), new TopologyInterfaceHelper(),
                new CacheTimeToLiveProviderFactory(OrchestratorsMerakiSettings.Instance));

            var inventory = manager.PerformInventory(5, "1.3.6.1.4.1.29671.2.150");
            Assert.Equal(ResultState.Success, inventory.Outcome);
            Assert.Equal(new[] { VlansMerakiSdWan.PollerType, PortsMerakiSdWan.PollerType, CdpMerakiTopology.PollerType, LldpMerakiTopology.PollerType }, inventory.PollerTypes);

            var result = PollLayer2(new Layer2TopologyPollerSettings
            {
                VlanPollerType = inventory.PollerTypes[0], PortsPollerType = inventory.PollerTypes[1], CdpPollerType = inventory.PollerTypes[2], LldpPollerType = inventory.PollerTypes[3],
                NodeOrchestratorInfo = info,
                NodesInterfaces = new[] { new TopologyInterface { InterfaceName = "lan3", InterfaceIndex = 5 } }
            });

            Assert.Equal(ResultState.Success, result.Outcome);
            Assert.Equal(new[] { "10 Data", "20 Voice" }, result.Vlans.Select(v => v.VlanID + " " + v.VlanName));
            // LAN ports count on from the MX64's one WAN port, disabled port 4 included.
            Assert.Equal(new[] { (3, 2, (int?)10, VlanPortType.Access), (5, 4, (int?)20, VlanPortType.Trunk) },
                result.NodePortInterfaceMap.Select(p => (p.PortID, p.IfIndex, p.VlanID, p.PortType)));
            // The neighbour is named from the organization's devices; Meraki's port names map to SNMP's for an MX64 (port3: lan3).
            var cdp = Assert.Single(result.CdpConnections);
            Assert.Equal(("Hub", "lan2", 5, "10.0.0.3"), (cdp.DeviceId, cdp.DevicePort, cdp.IfIndex, cdp.IpAddress));
            var lldp = Assert.Single(result.LldpEntries);
            Assert.Equal(("Hub", "lan2", 5, "10.0.0.3"), (lldp.RemoteSystemName, lldp.RemotePortId, lldp.LocalPortNumber, lldp.RemoteIpAddress));
        }

        [Fact]
        public void VeloCloudEdgeGetsItsApiPollersWhoseWrapperPollsVlansAndPorts()
        {
            var info = new NodeOrchestratorInfo
            {
                NodeId = 6,
                DeviceId = "7",
                Orchestrator = new Orchestrator { Type = OrchestratorType.VeloCloud, NodeId = 3, OrganizationId = "42", Endpoint = "127.0.0.1", Credential = new UsernamePasswordCredential("admin", "secret") }
            };
            var manager = new VeloCloudPollersManager(new PollersDAL(), new NodeOrchestrator(info), new ClientApiFactory(),
                new CacheTimeToLiveProviderFactory(OrchestratorsVeloCloudSettings.Instance));

            var inventory = manager.PerformInventory(6, "1.3.6.1.4.1.45346.1.1");
            Assert.Equal(new[] { VlansVeloCloudSdWan.PollerType, PortsVeloCloudSdWan.PollerType }, inventory.PollerTypes);

            // With only VLANs and ports planned, the VLANs' success is the wrapper's.
            var result = PollLayer2(new Layer2TopologyPollerSettings
            {
                VlanPollerType = inventory.PollerTypes[0], PortsPollerType = inventory.PollerTypes[1],
                NodeOrchestratorInfo = info,
                NodesInterfaces = new[] { new TopologyInterface { InterfaceName = "br-network10", InterfaceIndex = 7 } }
            });

            Assert.Equal(ResultState.Success, result.Outcome);
            Assert.Equal(new[] { (10, "Corporate", VlanStatus.Active), (20, "Guest", VlanStatus.Disabled) },
                result.Vlans.Select(v => (v.VlanID, v.VlanName, v.VlanStatus)));
            // The disabled GE4 is left out; GE3's VLAN 10 is bridged as br-network10.
            var port = Assert.Single(result.NodePortInterfaceMap);
            Assert.Equal((3, 7, (int?)10, VlanPortType.Access), (port.PortID, port.IfIndex, port.VlanID, port.PortType));
        }

        /// <summary>
        /// An orchestrator of its own: the session is kept for each endpoint, and the edge test above may have logged in to the class's.
        /// </summary>
        [Collection(OrchestratorApiTests.Orchestrator.Collection)]
        public class RefusedLogin : IClassFixture<Orchestrators>
        {
            [Fact]
            public void VeloCloudEdgeIsInventoriedOnceItsOrchestratorsPasswordIsCorrected()
            {
                var info = new NodeOrchestratorInfo
                {
                    NodeId = 6,
                    DeviceId = "7",
                    Orchestrator = new Orchestrator { Type = OrchestratorType.VeloCloud, NodeId = 3, OrganizationId = "42", Endpoint = "127.0.0.1", Credential = new UsernamePasswordCredential("admin", "wrong") }
                };
                var manager = new VeloCloudPollersManager(new PollersDAL(), new NodeOrchestrator(info), new ClientApiFactory(),
                    new CacheTimeToLiveProviderFactory(OrchestratorsVeloCloudSettings.Instance));
                Assert.Empty(manager.PerformInventory(6, "1.3.6.1.4.1.45346.1.1").PollerTypes);

                info.Orchestrator.Credential = new UsernamePasswordCredential("admin", "secret");
                var inventory = manager.PerformInventory(6, "1.3.6.1.4.1.45346.1.1");
                Assert.Equal(ResultState.Success, inventory.Outcome);
                Assert.Equal(new[] { VlansVeloCloudSdWan.PollerType, PortsVeloCloudSdWan.PollerType }, inventory.PollerTypes);
            }
        }

        [Fact]
        public void BackgroundInventoryPluginsReadTheNodesOrchestratorFromTheOrionDatabase()
        {
            // The host's part: it hands the plug-ins the node.
            var plugins = new IBackgroundInventoryPlugin[] { new MerakiTopologyBackgroundInventoryPlugin(), new VeloCloudTopologyBackgroundInventoryPlugin() };
            var node = new Node { Id = 5, SysObjectID = "1.3.6.1.4.1.29671.2.150" };

            foreach (var plugin in plugins)
            {
                // The node's orchestrator row is in the Orion database (SQL Server, not here).
                Assert.Throws<SqlException>(() => plugin.DoInventory(new SnmpGlobalSettings(), new SnmpCredentialsV2(), node));
                // A failed inventory assigns nothing; a result that lists no pollers is refused.
                Assert.False(plugin.ProcessResults(new InventoryPollersResult { Outcome = ResultState.Error }, node));
                Assert.Throws<ArgumentException>(() => plugin.ProcessResults(InventoryPollerResult.SupportedResult, node));
            }
        }
    }
}
