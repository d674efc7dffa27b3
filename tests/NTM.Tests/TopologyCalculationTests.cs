using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using ValteMex.NTM.Common.CodeStructures;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Data;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Topology.Framework.Engine;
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

        /// <summary>
        /// Two polled switches whose CDP tables name each other give one L2 connection between the interfaces
        /// that the tables name. The calculation runs through CalculationEngine as the program creates it,
        /// over the services that it reads.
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

                var config = new CalculationConfiguration
                {
                    PhaseConfigurations = new List<PhaseConfiguration>
                    {
                        new PhaseConfiguration
                        {
                            Name = "L2",
                            LinkProviders = new List<string> { KnownTopologyLinkProviders.InitProvider, KnownTopologyLinkProviders.CdpDirectLinkProvider },
                            LinkMappers = new List<string> { KnownTopologyLinkMappers.Layer2MapperIpToIp }
                        }
                    },
                    Deduplicators = new List<string> { KnownTopologyDeduplicators.IpAddressNodeIdDuplicateDetector },
                    ResultProcessors = new List<string> { KnownCalculationResultProcessors.L2LinksProcessor },
                    DataProviderConfig = new List<ProviderConfig>
                    {
                        new ProviderConfig { Key = KnownFeatureProviders.FeatureProvidersConfigKey, Value = KnownFeatureProviders.IpAddressListFeatureProviderByNodeId },
                        new ProviderConfig { Key = KnownFeatureProviders.FeatureProvidersConfigKey, Value = KnownFeatureProviders.CdpDeviceIDFeatureProvider }
                    }
                };

                foreach (var name in new[] { KnownDataLoaders.NodesDataLoader, KnownDataLoaders.InterfacesLoader, KnownDataLoaders.IpAddressesDataLoader, KnownDataLoaders.CdpDataLoader, KnownDataLoaders.LldpDataLoader })
                {
                    config.DataProviderConfig.Add(new ProviderConfig { Key = name, Value = "true" });
                }

                var services = new GenericServiceContainer();
                services.AddService<StoreBase>(storage);
                services.AddService(config);
                services.AddService(new NTMDiscoveryJobConfiguration());
                var engine = CalculationEngineCreator.CreateNtmSpecificWithServices(services, new TopologyLoggingConfiguration());
                engine.ProcessResult(engine.Calculate());

                var stored = direct.GetDataAccessor<IConnectionsDataAccessor>().GetAllTopologyData();
                var connection = Assert.Single(stored);
                Assert.Equal(1, connection.ConnectionType);
                Assert.Equal(new[] { 1, 2 }, new[] { connection.SourceNodeID, connection.MappedNodeID }.OrderBy(i => i));
                Assert.Equal(connection.SourceNodeID == 1 ? 11 : 23, connection.SourceInterfaceID);
                Assert.Equal(connection.SourceNodeID == 1 ? 23 : 11, connection.MappedInterfaceID);
            }
        }
    }
}
