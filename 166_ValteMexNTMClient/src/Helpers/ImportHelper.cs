/*
 * Imports a map exported as a zip archive. ImportFromNA extracts the .ntmmap entry, decrypts it
 * and deserializes it into ProxyMapData. It then creates a new map through a saved discovery
 * profile and writes the imported nodes, interfaces, connections, name and layout into that map's
 * SQLite store. The Fill*Data methods only convert proxy objects into storage models in memory.
 * FillMapFile calls all of them before it opens the connection, so a conversion error stops the
 * import before anything is written to the map database.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ValteMex.MapEngine.Helpers.NTMIntegration.TransferModels;
using ValteMex.NTM.Common;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.MapModel.DAL;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using System.Net;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DiscoveryNetwork;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.NAIntegrationLogic.Helpers;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.NTM.Common.Enums.Merging;

namespace ValteMex.NTM.Client.Helpers
{
    public static class ImportHelper
    {
        #region FillMapFile
        /// <summary>
        /// The connection password is not passed in directly: a callback fetches it from
        /// CredentialsCache for this same map path when the provider needs it.
        /// </summary>
        private static void FillMapFile(string newMapPath, ProxyMapData proxyMapData)
        {
            FillNodesData(proxyMapData.NodeCollection, out var nodes, out var mapNodes);
            FillInterfacesData(proxyMapData.InterfaceCollection, out var interfaces);
            FillTopologyData(proxyMapData.EdgeCollection, out var topologyData);
            FillMapData(proxyMapData, mapNodes, out var mapData);
            using (var mapConnProvider = new SQLiteConnectionProvider(newMapPath, null, () => CredentialsCache.Instance.GetMapPassword(newMapPath)))
            {
                var dap = new DirectDataAccessorsFactory();
                dap.Initialize(new DefaultStorage(mapConnProvider));

                // Nodes are stored first. The interfaces and connections stored after them refer
                // to nodes by the NodeID and interface IDs carried over from the proxy data.
                dap.GetDataAccessor<ValteMex.NTM.Data.DAL.Discovery.Contracts.IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(nodes);
                dap.GetDataAccessor<ValteMex.NTM.Data.DAL.Discovery.Contracts.IDiscoveredInterfacesDataAccessor>().StoreDiscoveredInterfaces(interfaces, true);
                dap.GetDataAccessor<ValteMex.NTM.Data.DAL.Topology.Contracts.IConnectionsDataAccessor>().Insert(topologyData);
                // The stored map details are read back and only Name is replaced, so every other
                // stored detail is kept.
                var mapDetailsAccessor = dap.GetDataAccessor<ValteMex.NTM.Data.DAL.Contracts.IMapDetailsDataAccessor>();
                var mapDetails = mapDetailsAccessor.GetMapDetails();
                mapDetails.Name = proxyMapData.MapName;
                mapDetailsAccessor.UpdateMapDetails(mapDetails);

                // The layout data (node positions, map size and background) is written through
                // MapDataDAL using the same connection provider.
                new MapDataDAL(mapConnProvider).StoreMapData(mapData);
            }
        }

        /// <summary>
        /// Builds and saves a discovery profile that runs once, then returns the identifier that
        /// SaveDiscoveryProfile writes into profileId.
        /// </summary>
        private static string CreateEmptyMapWithProfile(ProxyMapData proxyMapData)
        {
            // The job lists the IP address of every proxy node, uses a hop count of 0, leaves ICMP
            // enabled and sets the saving mode to NewMap.
            var wizardAdapter = new DiscoverySettingsWizardAdapter
            {
                JobConfiguration = new NTMDiscoveryJobConfiguration
                {
                    DisableICMP = false,
                    Name = proxyMapData.MapName,
                    HopCount = 0,
                    DiscoverySavingMode = (int)DiscoverySavingMode.NewMap,
                    IPAddresses = proxyMapData.NodeCollection.Select(n => n.IPAddress).ToList()
                },
                DateModified = DateTime.Now,
                Frequency = Frequency.Once,
                CronExpression = string.Empty
            };
            // This full job configuration is serialized to XML and saved in the profile together
            // with the wizard settings.
            var jc = new BusinessLayer.Models.FullTopologyJobConfiguration
            {
                DiscoveryPhaseConfiguration = wizardAdapter.JobConfiguration,
                PollingGlobalSettings = new Pollers.PollingConfiguration
                {
                    GlobalSettings = new List<Orion.Pollers.Framework.GlobalSettingsBase>
                    {
                        new Orion.Pollers.Framework.SNMP.SnmpGlobalSettings
                        {
                            // Each poller setting is read from ConfigReader under its key and
                            // parsed with the given parser. The third argument is passed as the
                            // default, for example 3000 for NtmSnmpTimeout or 53945 for
                            // NtmUDPListenerPort.
                            MaxReplies = NTM.Common.Helpers.ConfigReader.ReadConfiguration("NtmMaxSnmpReplies", int.Parse, 5),
                            RequestRetries = NTM.Common.Helpers.ConfigReader.ReadConfiguration("NtmSnmpRetries", int.Parse, 0),
                            RequestTimeout = NTM.Common.Helpers.ConfigReader.ReadConfiguration("NtmSnmpTimeout", int.Parse, 3000)
                        },
                        new Orion.Pollers.Framework.WMI.WmiGlobalSettings
                        {
                            WmiRetries = NTM.Common.Helpers.ConfigReader.ReadConfiguration("NtmWmiRetries", int.Parse, 3),
                            WmiRetryInterval = NTM.Common.Helpers.ConfigReader.ReadConfiguration("NtmWmiRetryInterval", int.Parse, 1000),
                            WmiAutoCorrectRDNSInconsistency = NTM.Common.Helpers.ConfigReader.ReadConfiguration("NtmWMI_AutoCorrectRDNSInconsistency", bool.Parse, false)
                        },
                        new Pollers.Roles.VoIP.UdpGlobalSettings
                        {
                            ClientTimeout = NTM.Common.Helpers.ConfigReader.ReadConfiguration("NtmUDPClientTimeout", int.Parse, 3000),
                            ListenerPort = NTM.Common.Helpers.ConfigReader.ReadConfiguration("NtmUDPListenerPort", int.Parse, 53945),
                            PacketsToSend = NTM.Common.Helpers.ConfigReader.ReadConfiguration("NtmUDPPacketsToSend", int.Parse, 3)
                        },
                        new Orion.Pollers.Framework.ICMP.IcmpGlobalSettings
                        {
                            Timeout = NTM.Common.Helpers.ConfigReader.ReadConfiguration("NtmICMPTimeout", int.Parse, 5000)
                        }
                    },
                    PollingPlanners = new List<string> { Pollers.Planning.KnownPollingPlanners.NodePollingPlanner, Pollers.Planning.KnownPollingPlanners.InterfacePollingPlanner }
                },
                TopologyCalculationSettings = NTM.Topology.Calculation.Models.CalculationConfiguration.FromConfig(ConfigsLocationHolder.CalculationConfigPath),
                TopologyLoggingConfiguration = NTM.Topology.Calculation.Models.TopologyLoggingConfiguration.FromConfig(ConfigsLocationHolder.TopologyLogginConfigPath)
            };
            var profileId = string.Empty;
            // Guid.Empty is passed as the profile ID argument. profileId starts empty and receives
            // its value through the ref parameter.
            DiscoveryProfileHelper.SaveDiscoveryProfile(Guid.Empty, wizardAdapter, SerializationHelper.ToXmlString(jc), ref profileId);
            return profileId;
        }

        /// <summary>
        /// Produces two parallel lists that share each node's NodeID: discovery records for the
        /// node store and NodeData entries for the map layout.
        /// </summary>
        private static void FillNodesData(IEnumerable<ProxyNodeData> proxyNodes, out List<DiscoveredNodeEntry> nodes, out NodeDataList mapNodes)
        {
            nodes = new List<DiscoveredNodeEntry>();
            mapNodes = new NodeDataList();
            foreach (var item in proxyNodes)
            {
                // A sub-type name that cannot be parsed becomes ICMP. The node's single role is
                // derived from the sub-type.
                var subType = GetSubTypeByName(item.SubTypeName);
                // A null IP text stays null, while any other text goes through IPAddress.Parse,
                // which throws FormatException on text it cannot read and ends the import.
                // SnmpVersion is converted through its numeric value, so the two enums must use
                // the same numbering.
                nodes.Add(new DiscoveredNodeEntry
                {
                    NodeID = item.NodeID,
                    HostName = item.HostName,
                    IPAddress = item.IPAddress != null ? IPAddress.Parse(item.IPAddress) : null,
                    SysName = item.SysName,
                    SysDescription = item.SysDescription,
                    Vendor = item.Vendor,
                    VendorIcon = item.VendorIcon,
                    SubType = subType,
                    SnmpVersion = (Orion.Core.Models.Credentials.SNMPVersion)(int)item.SnmpVersion,
                    MachineType = item.MachineType,
                    Location = item.Location,
                    Contact = item.Contact,
                    Roles = new List<NodeRole> { GetRoleBySubType(subType) }
                });
                // The Y coordinate is negated, so a proxy position of (120, 40) is placed at (120,
                // -40). Every label gets the same fixed offset of 7 on the Y axis.
                mapNodes.Add(new NodeData
                {
                    Id = item.NodeID,
                    Label = new LabelData
                    {
                        Offset = new PointF(0.0f, 7.0f)
                    },
                    Style = new NodeStyle
                    {
                        Location = new PointF(item.NodeStylePosition.X, -item.NodeStylePosition.Y)
                    }
                });

            }
        }

        /// <summary>
        /// Copies each proxy interface one to one and converts InterfaceSpeed to decimal for
        /// storage.
        /// </summary>
        private static void FillInterfacesData(IEnumerable<ProxyInterfaceData> proxyInterfaces, out List<StoredDiscoveredInterface> interfaces)
        {
            interfaces = new List<StoredDiscoveredInterface>();
            foreach (var item in proxyInterfaces)
            {
                interfaces.Add(new StoredDiscoveredInterface
                {
                    DiscoveredNodeId = item.NodeId,
                    DiscoveredInterfaceId = item.InterfaceId,
                    InterfaceIndex = item.Index,
                    InterfaceName = item.Name,
                    InterfaceType = item.Type,
                    InterfaceSubType = item.SubType,
                    IfName = item.IfName,
                    InterfaceSpeed = (decimal)item.InterfaceSpeed
                });
            }
        }

        /// <summary>
        /// Every edge becomes a Layer2 connection. The source node and interface stay on the source
        /// side, and the target is stored as the mapped side.
        /// </summary>
        private static void FillTopologyData(IEnumerable<ProxyEdgeData> proxyEdges, out List<TopologyDataEntry > topologyData)
        {
            topologyData = new List<TopologyDataEntry>(); 
            foreach (var item in proxyEdges)
            {
                topologyData.Add(new TopologyDataEntry
                {
                    SourceNodeID = item.SourceNodeId,
                    SourceInterfaceID = item.SourceInterfaceId,
                    MappedNodeID = item.TargetNodeId,
                    MappedInterfaceID = item.TargetInterfaceId,
                    ConnectionType = ConnectionType.Layer2
                });
            }
        }

        /// <summary>
        /// The map is centred at the origin with a resolution of 96. Its Height and Weight are
        /// taken from the Height and Width of the proxy size.
        /// </summary>
        private static void FillMapData(ProxyMapData proxyMapData, NodeDataList mapNodes, out MapData mapData)
        {
            mapData = new MapData
            {
                Name = proxyMapData.MapName,
                Nodes = mapNodes,
                MapStyle = new MapStyle
                {
                    Center = new PointF(0.0f, 0.0f),
                    Height = proxyMapData.Size.Height,
                    Weight = proxyMapData.Size.Width,
                    Resolution = 96.0f
                }
            };

            // A background is added only when the proxy carries an image stream; the stream object
            // is passed on as it is.
            if (proxyMapData.BackgroundImageStream != null)
            {
                mapData.Backgrounds.Add(new Background
                {
                    BackgroundImage = proxyMapData.BackgroundImageStream
                });
            }
            
        }

        /// <summary>
        /// SNMP nodes get the Switch role and WMI nodes the Server role. ICMP and every other
        /// sub-type get NodeRole.None.
        /// </summary>
        private static NodeRole GetRoleBySubType (DiscoveredNodeSubType subType)
        {
            switch (subType)
            {
                case DiscoveredNodeSubType.SNMP:
                    return NodeRole.Switch;
                case DiscoveredNodeSubType.WMI:
                    return NodeRole.Server;
                default:
                    return NodeRole.None;
            }
        }

        /// <summary>
        /// Parsing ignores case, so "wmi" gives WMI. A null or unrecognized name gives ICMP.
        /// </summary>
        private static DiscoveredNodeSubType GetSubTypeByName(string subTypeName)
        {
            if (Enum.TryParse(subTypeName, true, out DiscoveredNodeSubType subType))
            {
                return subType;
            }

            return DiscoveredNodeSubType.ICMP;
        }
        #endregion

        /// <summary>
        /// oldMap chooses which archive reader opens the file: the old format is read with
        /// zipPassword, and the new format is read without it.
        /// </summary>
        public static void ImportFromNA(string proxyMapPath, string zipPassword, out string newMapPath, bool oldMap)
        {

            // First throws InvalidOperationException when no entry name ends with ".ntmmap". When
            // several names match, the first one returned is used.
            var mapBytes = oldMap
                ? ArchiveHelper.GetZipedFilesBytes(proxyMapPath, zipPassword).First(i => i.Key.EndsWith(".ntmmap")).Value
                : ArchiveHelper.GetZipedFilesBytes2(proxyMapPath).First(i => i.Key.EndsWith(".ntmmap")).Value;

            // A null zipPassword selects the decryption overload that takes no password. Otherwise
            // the same password that opens the archive also decrypts the map text.
            var proxyData = SerializationHelper.FromXmlString<ProxyMapData>(zipPassword == null
                ? EncryptionHelper.DecryptStringFromBytes(mapBytes)
                : EncryptionHelper.DecryptStringFromBytes(mapBytes, zipPassword));

            // The profile must be created first, because the value it returns is the map path that
            // FillMapFile then writes to.
            newMapPath = CreateEmptyMapWithProfile(proxyData);

            FillMapFile(newMapPath, proxyData);
        }
    }
}
