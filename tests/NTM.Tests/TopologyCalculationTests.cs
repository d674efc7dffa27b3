using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using ValteMex.NTM.Common.CodeStructures;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.VIM.Common;
using Xunit;

namespace NTM.Tests
{
    public class TopologyCalculationTests : IDisposable
    {
        private readonly string _mapFile = Path.Combine(Path.GetTempPath(), "ntm-calc-" + Guid.NewGuid().ToString("N") + ".ntm");

        private static string Schema
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "NTMMap.sql"); }
        }

        public void Dispose()
        {
            File.Delete(_mapFile);
        }

        // The full topology job's calculation step (165 CalculationPhase): the engine from its creator over the map's
        // store, the job's discovery configuration and the shipped Calculation.cfg, as the client reads it; its result stored.
        private static void Calculate(StoreBase storage, NTMDiscoveryJobConfiguration job)
        {
            var services = new GenericServiceContainer();
            services.AddService<StoreBase>(storage);
            services.AddService(CalculationConfiguration.FromConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Calculation.cfg")));
            services.AddService(job);
            var engine = CalculationEngineCreator.CreateNtmSpecificWithServices(services, new TopologyLoggingConfiguration());
            engine.ProcessResult(engine.Calculate());
        }

        /// <summary>
        /// Two polled switches whose CDP tables name each other give one L2 connection between the interfaces
        /// that the tables name, calculated from the shipped Calculation.cfg.
        /// </summary>
        [Fact]
        public void CdpNeighboursThatNameEachOtherGiveOneL2ConnectionInTheMap()
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Schema, () => null))
            {
                provider.CreateTargetDatabase();
                var storage = new DefaultStorage(provider);
                var direct = new DirectDataAccessorsFactory();
                direct.Initialize(storage);
                direct.GetDataAccessor<IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(new List<DiscoveredNodeEntry>
                {
                    new DiscoveredNodeEntry { NodeID = 1, IPAddress = IPAddress.Parse("127.0.0.1"), SysName = "core-sw", SnmpVersion = SNMPVersion.SNMP2c, Roles = { NodeRole.Switch }, LastUpdateUtc = DateTime.UtcNow },
                    new DiscoveredNodeEntry { NodeID = 2, IPAddress = IPAddress.Parse("127.0.0.2"), SysName = "edge-sw", SnmpVersion = SNMPVersion.SNMP2c, Roles = { NodeRole.Switch }, LastUpdateUtc = DateTime.UtcNow }
                });
                direct.GetDataAccessor<IDiscoveredInterfacesDataAccessor>().StoreDiscoveredInterfaces(new List<StoredDiscoveredInterface>
                {
                    new StoredDiscoveredInterface { DiscoveredNodeId = 1, DiscoveredInterfaceId = 11, InterfaceIndex = 1, InterfaceName = "Gi0/1", InterfaceType = 6, LastUpdateUtc = DateTime.UtcNow },
                    new StoredDiscoveredInterface { DiscoveredNodeId = 2, DiscoveredInterfaceId = 23, InterfaceIndex = 3, InterfaceName = "Gi0/3", InterfaceType = 6, LastUpdateUtc = DateTime.UtcNow }
                });
                direct.GetDataAccessor<ICdpDataAccessor>().StoreConnections(new List<CdpEntry>
                {
                    new CdpEntry(1, 1, 1, "127.0.0.2", "edge-sw", "3"),
                    new CdpEntry(2, 3, 1, "127.0.0.1", "core-sw", "1")
                });

                Calculate(storage, new NTMDiscoveryJobConfiguration());

                var stored = direct.GetDataAccessor<IConnectionsDataAccessor>().GetAllTopologyData();
                var connection = Assert.Single(stored);
                Assert.Equal(1, connection.ConnectionType);
                Assert.Equal(new[] { 1, 2 }, new[] { connection.SourceNodeID, connection.MappedNodeID }.OrderBy(i => i));
                Assert.Equal(connection.SourceNodeID == 1 ? 11 : 23, connection.SourceInterfaceID);
                Assert.Equal(connection.SourceNodeID == 1 ? 23 : 11, connection.MappedInterfaceID);
            }
        }

        /// <summary>
        /// A map holding an ESX hypervisor whose VIM record names its two VMs' addresses: the shipped
        /// Calculation.cfg stores one virtualization connection from the hypervisor to each VM and
        /// their host and guest roles.
        /// </summary>
        [Fact]
        public void HypervisorAndItsVmsGetVirtualizationLinksAndRoles()
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Schema, () => null))
            {
                provider.CreateTargetDatabase();
                var storage = new DefaultStorage(provider);
                var direct = new DirectDataAccessorsFactory();
                direct.Initialize(storage);
                direct.GetDataAccessor<IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(new[] { "esx", "vm-a", "vm-b" }.Select((name, i) =>
                    new DiscoveredNodeEntry { NodeID = i + 1, IPAddress = IPAddress.Parse("127.0.0." + (i + 1)), SysName = name, Roles = { NodeRole.Server }, LastUpdateUtc = DateTime.UtcNow }).ToList());
                direct.GetDataAccessor<IVimDataAccessor>().SaveVimDiscoveryPluginNode(new NtmVimDiscoveryPluginNode
                {
                    NodeId = 1, Platform = VimPlatform.VMware, IsVMWareEsx = true, GuestAddresses = { "127.0.0.2", "127.0.0.3" }
                });

                Calculate(storage, new NTMDiscoveryJobConfiguration());

                var stored = direct.GetDataAccessor<IConnectionsDataAccessor>().GetAllTopologyData();
                Assert.All(stored, c => Assert.Equal(3, c.ConnectionType));
                Assert.Equal(new[] { "1-2", "1-3" }, stored.Select(c => c.SourceNodeID + "-" + c.MappedNodeID).OrderBy(c => c));
                var roles = direct.GetDataAccessor<INodeRolesDataAccessor>();
                Assert.Contains(NodeRole.VmWareHost, roles.GetNodeRoles(1));
                Assert.Contains(NodeRole.VmWareGuest, roles.GetNodeRoles(2));
                Assert.Contains(NodeRole.VmWareGuest, roles.GetNodeRoles(3));
            }
        }

        /// <summary>
        /// Two ESX hypervisors whose VIM records both name one VM's address: that VM is linked to neither of them,
        /// while the VM that only the first names is linked to it.
        /// </summary>
        [Fact]
        public void VmNamedByTwoHypervisorsIsLinkedToNeither()
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Schema, () => null))
            {
                provider.CreateTargetDatabase();
                var storage = new DefaultStorage(provider);
                var direct = new DirectDataAccessorsFactory();
                direct.Initialize(storage);
                direct.GetDataAccessor<IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(new[] { "esx-a", "esx-b", "vm-shared", "vm-a" }.Select((name, i) =>
                    new DiscoveredNodeEntry { NodeID = i + 1, IPAddress = IPAddress.Parse("127.0.0." + (i + 1)), SysName = name, Roles = { NodeRole.Server }, LastUpdateUtc = DateTime.UtcNow }).ToList());
                var vim = direct.GetDataAccessor<IVimDataAccessor>();
                vim.SaveVimDiscoveryPluginNode(new NtmVimDiscoveryPluginNode { NodeId = 1, Platform = VimPlatform.VMware, IsVMWareEsx = true, GuestAddresses = { "127.0.0.3", "127.0.0.4" } });
                vim.SaveVimDiscoveryPluginNode(new NtmVimDiscoveryPluginNode { NodeId = 2, Platform = VimPlatform.VMware, IsVMWareEsx = true, GuestAddresses = { "127.0.0.3" } });

                Calculate(storage, new NTMDiscoveryJobConfiguration());

                var stored = direct.GetDataAccessor<IConnectionsDataAccessor>().GetAllTopologyData();
                Assert.Equal(new[] { "1-4" }, stored.Select(c => c.SourceNodeID + "-" + c.MappedNodeID));
            }
        }

        /// <summary>
        /// A router stored without an address keeps its routing table in the map: the calculation leaves that table
        /// out and still runs to the end.
        /// </summary>
        [Fact]
        public void RouterWithoutAnAddressDoesNotStopTheCalculation()
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Schema, () => null))
            {
                provider.CreateTargetDatabase();
                var storage = new DefaultStorage(provider);
                var direct = new DirectDataAccessorsFactory();
                direct.Initialize(storage);
                direct.GetDataAccessor<IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(new List<DiscoveredNodeEntry>
                {
                    new DiscoveredNodeEntry { NodeID = 1, SysName = "router", Roles = { NodeRole.Router }, LastUpdateUtc = DateTime.UtcNow }
                });
                direct.GetDataAccessor<IRoutingDataAccessor>().StoreRoutingData(1, new List<RouteTableData>
                {
                    new RouteTableData { IpRouteDest = "127.0.1.0", IpRouteMask = "255.255.255.0", IpRouteNextHop = "127.0.0.2", IpRouteIfIndex = 1, IpRouteType = 4 }
                });

                Calculate(storage, new NTMDiscoveryJobConfiguration());

                Assert.Empty(direct.GetDataAccessor<IConnectionsDataAccessor>().GetAllTopologyData());
            }
        }

        /// <summary>
        /// The job's scan scope gives network segments: a subnet holding two nodes is stored as a segment node
        /// with a connection to each of them; a range holding one node is stored neither as a segment nor as a
        /// shadow node.
        /// </summary>
        [Fact]
        public void ScannedSubnetWithTwoNodesIsStoredAsSegmentLinkedToThemAndSingleNodeRangeIsNot()
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Schema, () => null))
            {
                provider.CreateTargetDatabase();
                var storage = new DefaultStorage(provider);
                var direct = new DirectDataAccessorsFactory();
                direct.Initialize(storage);
                direct.GetDataAccessor<IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(new[] { "127.0.0.1", "127.0.0.2", "127.0.1.1" }.Select((ip, i) =>
                    new DiscoveredNodeEntry { NodeID = i + 1, IPAddress = IPAddress.Parse(ip), Roles = { NodeRole.Server }, LastUpdateUtc = DateTime.UtcNow }).ToList());
                var job = new NTMDiscoveryJobConfiguration();
                job.Subnets.Add(new Subnet("127.0.0.0", "255.255.255.0"));
                job.IPRanges.Add(new IpAddressRange("127.0.1.1", "127.0.1.1"));

                Calculate(storage, job);

                var segment = Assert.Single(direct.GetDataAccessor<IDiscoveredNodesDataAccessor>().GetAllNodes(), n => n.NodeID > 3);
                Assert.Contains(NodeRole.NetworkSegment, direct.GetDataAccessor<INodeRolesDataAccessor>().GetNodeRoles(segment.NodeID));
                var stored = direct.GetDataAccessor<IConnectionsDataAccessor>().GetAllTopologyData();
                Assert.All(stored, c => Assert.Equal(4, c.ConnectionType));
                Assert.Equal(new[] { segment.NodeID + "-1", segment.NodeID + "-2" }, stored.Select(c => c.SourceNodeID + "-" + c.MappedNodeID).OrderBy(c => c));
            }
        }
    }
}
