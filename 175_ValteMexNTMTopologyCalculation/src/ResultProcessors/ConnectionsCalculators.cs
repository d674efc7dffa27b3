using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Common.Enums;
using ValteMex.Orion.Topology.Common.Interfaces;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;
using ValteMex.Orion.Topology.Framework.Links;

namespace ValteMex.NTM.Topology.Calculation.ResultProcessors
{
    /// <summary>
    /// Turns the calculated links of one kind into stored connections: both ends by their stored node id,
    /// their interfaces by interface index. A link whose end has no stored id is skipped; the links that give
    /// one connection, in either direction, are stored once, with their number as its count.
    /// </summary>
    internal abstract class ConnectionsCalculatorBase
    {
        private readonly ITopologyConnectionBuilder builder = new NtmTopologyConnectionBuilder();

        protected ConnectionsCalculatorBase(List<ProviderConfig> dataProviderConfig)
        {
            DataProviderConfig = dataProviderConfig ?? new List<ProviderConfig>();
        }

        protected List<ProviderConfig> DataProviderConfig { get; private set; }

        public abstract IEnumerable<ILinkTo> FilterLinks(IEnumerable<INode> nodes);

        public List<ITopologyConnection> GetTopologyConnections(IEnumerable<ILinkTo> edges, Result calculationResult, IList<INodeTopologyInterface> interfaces, List<ProviderConfig> dataProviderConfig)
        {
            var nodes = calculationResult.Nodes.ToDictionary(n => n.Id);
            var connections = new List<ITopologyConnection>();
            foreach (var link in edges)
            {
                INode source;
                INode target;
                if (!nodes.TryGetValue(link.SourceNodeId, out source) || !nodes.TryGetValue(link.TargetNodeId, out target))
                {
                    continue;
                }

                var sourceId = source.GetFeature<NodeID>(FeatureID.NODE_ID);
                var targetId = target.GetFeature<NodeID>(FeatureID.NODE_ID);
                if (sourceId.IsNone || targetId.IsNone)
                {
                    continue;
                }

                var connection = CreateConnection(link, source, target, sourceId.Value.Value, targetId.Value.Value, interfaces);
                var same = connections.FirstOrDefault(c => c.ConnectionType == connection.ConnectionType
                                                            && ((c.SourceNodeID == connection.SourceNodeID && c.MappedNodeID == connection.MappedNodeID
                                                                 && c.SourceInterfaceID == connection.SourceInterfaceID && c.MappedInterfaceID == connection.MappedInterfaceID)
                                                                || (c.SourceNodeID == connection.MappedNodeID && c.MappedNodeID == connection.SourceNodeID
                                                                    && c.SourceInterfaceID == connection.MappedInterfaceID && c.MappedInterfaceID == connection.SourceInterfaceID)));
                if (same != null)
                {
                    same.Count++;
                    continue;
                }

                connection.Count = 1;
                connections.Add(connection);
            }

            return connections;
        }

        protected abstract ITopologyConnection CreateConnection(ILinkTo link, INode source, INode target, int sourceId, int targetId, IList<INodeTopologyInterface> interfaces);

        protected ITopologyConnection Build(TopologyConnectionType type, int sourceId, int targetId, int? sourceInterface, int? targetInterface, int port = 0, string mac = null, string subnet = null)
        {
            return builder.CreateTopologyEdge(type, sourceId, targetId, sourceInterface, targetInterface, port, mac, subnet);
        }

        /// <summary>
        /// The stored id of the node's interface with that index; null when unknown.
        /// </summary>
        protected static int? InterfaceId(IList<INodeTopologyInterface> interfaces, int nodeId, IfIndex ifIndex)
        {
            if (ifIndex == null)
            {
                return null;
            }

            var found = interfaces.FirstOrDefault(i => i.NodeID == nodeId && i.InterfaceIndex == ifIndex.Value);
            return found?.InterfaceID;
        }

        protected static IfIndex ResolvePort(INode node, Layer2PortInfo port)
        {
            if (port == null)
            {
                return null;
            }

            var map = node.GetFeature<InterfaceIndexMap>(FeatureID.NODE_INTERFACE_INDEX_MAP);
            return port.ResolveIfIndex(map.HasValue ? map.Value : null);
        }
    }

    /// <summary>
    /// Layer 2 connections: neighbour (CDP, LLDP) links with their ports, and forwarding table links from a
    /// switch port (its interface by the port map) to a node's hardware address.
    /// </summary>
    internal class L2ConnectionsCalculator : ConnectionsCalculatorBase
    {
        public L2ConnectionsCalculator(List<ProviderConfig> dataProviderConfig) : base(dataProviderConfig)
        {
        }

        public override IEnumerable<ILinkTo> FilterLinks(IEnumerable<INode> nodes)
        {
            if (nodes == null)
            {
                return new List<ILinkTo>();
            }

            return nodes.SelectMany(n => n.GetLinks()).Where(l => l is DirectLink && !(l is Layer3Link)).ToList();
        }

        protected override ITopologyConnection CreateConnection(ILinkTo link, INode source, INode target, int sourceId, int targetId, IList<INodeTopologyInterface> interfaces)
        {
            var cam = link as CamLink;
            if (cam != null)
            {
                var map = source.GetFeature<PortInterfaceMap>(FeatureID.NODE_PORT_INTERFACE_MAP);
                var ifIndex = map.HasValue ? map.Value.Find(cam.Port) : null;
                return Build(TopologyConnectionType.L2, sourceId, targetId, InterfaceId(interfaces, sourceId, ifIndex), null, cam.Port.Value, cam.Mac.ToString());
            }

            var ports = link as Layer2PortLink;
            var sourceInterface = ports == null ? null : InterfaceId(interfaces, sourceId, ResolvePort(source, ports.SourcePort));
            var targetInterface = ports == null ? null : InterfaceId(interfaces, targetId, ResolvePort(target, ports.TargetPort));
            return Build(TopologyConnectionType.L2, sourceId, targetId, sourceInterface, targetInterface);
        }
    }

    /// <summary>
    /// Layer 3 connections: nodes on one subnet and routers with their next hops.
    /// </summary>
    internal class L3ConnectionsCalculator : ConnectionsCalculatorBase
    {
        public L3ConnectionsCalculator(List<ProviderConfig> dataProviderConfig) : base(dataProviderConfig)
        {
        }

        public override IEnumerable<ILinkTo> FilterLinks(IEnumerable<INode> nodes)
        {
            if (nodes == null)
            {
                return new List<ILinkTo>();
            }

            return nodes.SelectMany(n => n.GetLinksOfType<Layer3Link>()).ToList();
        }

        protected override ITopologyConnection CreateConnection(ILinkTo link, INode source, INode target, int sourceId, int targetId, IList<INodeTopologyInterface> interfaces)
        {
            var l3 = (Layer3Link)link;
            return Build(TopologyConnectionType.L3, sourceId, targetId, InterfaceId(interfaces, sourceId, l3.SourceIfIndex), InterfaceId(interfaces, targetId, l3.TargetIfIndex),
                subnet: l3.Subnet?.ToString());
        }
    }
}
