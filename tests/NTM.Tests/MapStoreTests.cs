using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DAL;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;
using Xunit;

namespace NTM.Tests
{
    public class MapStoreTests : IDisposable
    {
        private readonly string _mapFile = Path.Combine(Path.GetTempPath(), "ntm-map-" + Guid.NewGuid().ToString("N") + ".ntm");

        private static string Schema
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "NTMMap.sql"); }
        }

        public void Dispose()
        {
            File.Delete(_mapFile);
        }

        private DirectDataAccessorsFactory OpenMap(SQLiteConnectionProvider provider)
        {
            var factory = new DirectDataAccessorsFactory();
            factory.Initialize(new DefaultStorage(provider));
            return factory;
        }

        [Fact]
        public void MapWithNodesInterfacesEdgesAndCredentialsIsStoredAndLoadedBack()
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Schema, () => null))
            {
                provider.CreateTargetDatabase();
                var factory = OpenMap(provider);

                var filter = new MergingFilter { Name = "By IP" };
                factory.GetDataAccessor<IMergingFilterDataAccessor>().Save(filter);
                var map = new MapData { Name = "Office", MergingFilter = filter };
                map.Nodes.Add(new NodeData { Id = 1 });
                map.Nodes.Add(new NodeData { Id = 2 });
                map.Edges.Add(new EdgeData { Id = 5, SourceNodeId = 1, TargetNodeId = 2, ConnectionType = 1 });
                new MapDataDAL(provider).AddMapData(map);

                factory.GetDataAccessor<IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(new List<DiscoveredNodeEntry>
                {
                    new DiscoveredNodeEntry { NodeID = 1, IPAddress = IPAddress.Parse("127.0.0.1"), SysName = "core-sw", SnmpVersion = SNMPVersion.SNMP2c, Roles = { NodeRole.Switch }, LastUpdateUtc = DateTime.UtcNow },
                    new DiscoveredNodeEntry { NodeID = 2, IPAddress = IPAddress.Parse("127.0.0.2"), SysName = "edge-rt", SnmpVersion = SNMPVersion.SNMP3, Roles = { NodeRole.Router }, LastUpdateUtc = DateTime.UtcNow }
                });
                factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>().StoreDiscoveredInterfaces(new List<StoredDiscoveredInterface>
                {
                    new StoredDiscoveredInterface { DiscoveredNodeId = 1, DiscoveredInterfaceId = 11, InterfaceIndex = 1, InterfaceName = "Gi0/1", InterfaceType = 6, LastUpdateUtc = DateTime.UtcNow },
                    new StoredDiscoveredInterface { DiscoveredNodeId = 2, DiscoveredInterfaceId = 21, InterfaceIndex = 3, InterfaceName = "Fa0/3", InterfaceType = 6, LastUpdateUtc = DateTime.UtcNow }
                });
                factory.GetDataAccessor<IConnectionsDataAccessor>().Insert(new[]
                {
                    new TopologyDataEntry { SourceNodeID = 1, SourceInterfaceID = 11, MappedNodeID = 2, MappedInterfaceID = 21, DataSourceNodeID = 1, ConnectionType = 1 }
                });
                new CredentialsManagerBuilder().Build(factory).StoreCredentials(new List<Credential>
                {
                    new SnmpCredentialsV2 { Name = "lab", Community = "public" },
                    new SnmpCredentialsV3 { Name = "lab-v3", UserName = "admin", AuthenticationType = SNMPv3AuthType.SHA1, AuthenticationPassword = "secret1", PrivacyType = SNMPv3PrivacyType.AES128, PrivacyPassword = "secret2" }
                });
            }

            using (var provider = new SQLiteConnectionProvider(_mapFile, null, () => null))
            {
                var factory = OpenMap(provider);

                var map = new MapDataDAL(provider).LoadAllMapData().Single();
                Assert.Equal("Office", map.Name);
                Assert.Equal("By IP", map.MergingFilter.Name);
                Assert.Equal(new[] { 1, 2 }, map.Nodes.Select(n => n.Id));
                Assert.Equal(2, map.Edges.Single().TargetNodeId);

                var nodes = factory.GetDataAccessor<IDiscoveredNodesDataAccessor>().GetAllNodes().OrderBy(n => n.NodeID).ToList();
                Assert.Equal(new[] { "core-sw", "edge-rt" }, nodes.Select(n => n.DisplayName));
                Assert.Equal(SNMPVersion.SNMP3, nodes[1].SnmpVersion);
                Assert.Equal(NodeRole.Router, nodes[1].Roles.Single());
                Assert.Equal(1, nodes[0].InvolvedConnectionsCount);

                var interfaces = factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>().GetChildInterfacesForNode(2);
                Assert.Equal("Fa0/3", interfaces.Single().InterfaceName);

                var edge = factory.GetDataAccessor<IConnectionsDataAccessor>().GetAllTopologyData().Single();
                Assert.Equal(new[] { 1, 11, 2, 21 }, new[] { edge.SourceNodeID, edge.SourceInterfaceID.Value, edge.MappedNodeID, edge.MappedInterfaceID.Value });

                var credentials = new CredentialsManagerBuilder().Build(factory);
                Assert.Equal("public", credentials.GetCredentialsList<SnmpCredentialsV2>().Single().Community);
                var v3 = credentials.GetCredentialsList<SnmpCredentialsV3>().Single();
                Assert.Equal(new[] { "admin", "secret1", "secret2" }, new[] { v3.UserName, v3.AuthenticationPassword, v3.PrivacyPassword });
                Assert.Equal(SNMPv3AuthType.SHA1, v3.AuthenticationType);
            }
        }
    
        [Fact]
        public void SnmpV2CredentialWithAStoredNameIsUpdatedNotAddedTwice()
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Schema, () => null))
            {
                provider.CreateTargetDatabase();
                var credentials = new CredentialsManagerBuilder().Build(OpenMap(provider));

                credentials.StoreCredentials(new List<Credential> { new SnmpCredentialsV2 { Name = "lab", Community = "public" } });
                credentials.StoreCredentials(new List<Credential> { new SnmpCredentialsV2 { Name = "LAB", Community = "private" } });

                var stored = credentials.GetCredentialsList<SnmpCredentialsV2>().Single();
                Assert.Equal("private", stored.Community);
            }
        }

        [Fact]
        public void MapDetailsReadFromAnEmptyTableAreNone()
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Schema, () => null))
            {
                provider.CreateTargetDatabase();
                var details = OpenMap(provider).GetDataAccessor<ValteMex.NTM.Data.DAL.Contracts.IMapDetailsDataAccessor>();
                details.Clear();

                Assert.Null(details.GetMapDetails());
            }
        }
}
}
