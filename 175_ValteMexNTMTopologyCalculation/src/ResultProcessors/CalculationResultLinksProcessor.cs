/*
 * Turns a finished topology calculation result into stored connection records and discovered-node
 * entries. CalculationResultLinksProcessor.Process checks its input and initialization state,
 * builds data accessors over the shared store and loads all discovered interfaces. It then asks a
 * subclass's ProcessInternal for the connections and inserts them in one call. The L2 and L3
 * subclasses hand the work to their calculators, while the network-segment subclass builds the
 * edges itself and collapses reverse duplicates with RemoveRedundancy. MissingBridgeLinksProcessor
 * runs over already stored links and fills in missing target interfaces from bridge MAC data.
 * NetworkSegmentProcessor stores segment nodes as discovered nodes with a generated host name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.Orion.Topology.Common.Interfaces;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Logging;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Links;
using ValteMex.NTM.Topology.Calculation.ResultProcessors;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Features;
using ValteMex.Orion.Topology.Common.Enums;

namespace ValteMex.NTM.Topology.Calculation.ResultProcessors
{
    /// <summary>
    /// Template for processors that write connections: Process supplies the store, the interfaces
    /// and the provider config, and subclasses only produce the connection list.
    /// </summary>
    public abstract class CalculationResultLinksProcessor : CalculationResultProcessorBase
    {
        protected readonly Log Log = new Log();

        public override void Process(Result calculationResult)
        {
            if (calculationResult == null)
            {
                throw new ArgumentNullException("calculationResult");
            }

            // Process needs sharedServices to resolve the store and the configuration, so it
            // refuses to run unless isInitialized is true.
            if (!isInitialized)
            {
                throw new InvalidOperationException("Can't process calculation result without processor initialization.");
            }

            var dataAccessorsFactory = new DirectDataAccessorsFactory();
            dataAccessorsFactory.Initialize(sharedServices.GetService<StoreBase>());
            var connectionsAccessor = dataAccessorsFactory.GetDataAccessor<IConnectionsDataAccessor>();
            // Every discovered interface is loaded once here and passed to the subclass, which
            // matches link ends against them.
            var interfaces = dataAccessorsFactory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>().GetAllInterfaces().Cast<INodeTopologyInterface>().ToList();
            var serviceProvider = sharedServices.GetService<CalculationConfiguration>();
            var dataProviderConfig = serviceProvider.DataProviderConfig;

            // Every returned element must be a TopologyDataEntry, because Cast throws
            // InvalidCastException on any other ITopologyConnection implementation.
            var L3Links = ProcessInternal(calculationResult, interfaces, dataProviderConfig).Cast<TopologyDataEntry>().ToList();
            connectionsAccessor.Insert(L3Links);
        }

        protected abstract List<ITopologyConnection> ProcessInternal(Result calculationResult, IList<INodeTopologyInterface>
            interfaces, List<ProviderConfig> dataProviderConfig);

        /// <summary>
        /// Keeps one connection per undirected pair, choosing the copy with the highest Count.
        /// Example: A→B with Count 3 and B→A with Count 5 leave only B→A; on equal counts the one
        /// listed first in edges wins. An empty list returns an empty list, and the pairwise scans
        /// make the cost quadratic in the number of edges.
        /// </summary>
        protected List<ITopologyConnection> RemoveRedundancy(List<ITopologyConnection> edges)
        {
            List<ITopologyConnection> result = new List<ITopologyConnection>();
            foreach (var edge in edges)
            {
                var inverted = InvertToplogyEdge(edge);
                // An edge whose pair, in either direction, is already in result was handled when
                // its first copy was met, so it is skipped.
                if (!result.Any(r => TheSame(r, inverted) || TheSame(r, edge)))
                {
                    var same = edges.Where(e => TheSame(e, inverted) || TheSame(e, edge)).ToList();
                    
                    var max = same.Max(s => s.Count);
                    result.Add(same.First(s => s.Count == max));
                }
            }
            return result;
        }
        /// <summary>
        /// Builds a reversed copy used only for comparison. It swaps node and interface ends and
        /// takes the old mapped node as data source, and its port and MAC are left blank because
        /// TheSame does not compare them.
        /// </summary>
        protected ITopologyConnection InvertToplogyEdge(ITopologyConnection edge)
        {
            return new TopologyDataEntry()
            {
                ConnectionType = edge.ConnectionType,
                SourceNodeID = edge.MappedNodeID,
                MappedNodeID = edge.SourceNodeID,
                DataSourceNodeID = edge.MappedNodeID,
                SourceInterfaceID = edge.MappedInterfaceID,
                MappedInterfaceID = edge.SourceInterfaceID,
                PortId = 0,
                MappedMacAddress = null
            };
        }
        /// <summary>
        /// Two edges match when both node IDs, both interface IDs and the connection type are equal
        /// in the same direction; port, MAC, data source and Count are ignored.
        /// </summary>
        protected bool TheSame(ITopologyConnection edge1, ITopologyConnection edge2)
        {
            return edge1.SourceNodeID == edge2.SourceNodeID &&
                edge1.MappedNodeID == edge2.MappedNodeID &&
                edge1.SourceInterfaceID == edge2.SourceInterfaceID &&
                edge1.MappedInterfaceID == edge2.MappedInterfaceID &&
                edge1.ConnectionType == edge2.ConnectionType;
        }
    }

    internal class L2ConnectionsProcessor : CalculationResultLinksProcessor
    {
        public override string ProcessorName => KnownCalculationResultProcessors.L2LinksProcessor;

        protected override List<ITopologyConnection> ProcessInternal(Result calculationResult, IList<INodeTopologyInterface> interfaces, List<ProviderConfig> dataProviderConfig)
        {
            L2ConnectionsCalculator calc = new L2ConnectionsCalculator(dataProviderConfig);
            var edges = calc.FilterLinks(calculationResult.Nodes);
            return calc.GetTopologyConnections(edges, calculationResult, interfaces, dataProviderConfig);
        }
    }

    internal class L3ConnectionsProcessor : CalculationResultLinksProcessor
    {
        public override string ProcessorName => KnownCalculationResultProcessors.L3LinksProcessor;

        protected override List<ITopologyConnection> ProcessInternal(Result calculationResult, IList<INodeTopologyInterface> interfaces, List<ProviderConfig> dataProviderConfig)
        {
            L3ConnectionsCalculator calc = new L3ConnectionsCalculator(dataProviderConfig);
            var edges = calc.FilterLinks(calculationResult.Nodes);
            return calc.GetTopologyConnections(edges, calculationResult, interfaces, dataProviderConfig);
        }
    }
    /// <summary>
    /// Fills in target interfaces for stored links that have a MAC address but no
    /// MappedInterfaceID. Unlike the links processors, Process here checks neither a null result
    /// nor initialization.
    /// </summary>
    public class MissingBridgeLinksProcessor : CalculationResultProcessorBase
    {
        public override void Process(Result calculationResult)
        {
            var dataAccessorsFactory = new DirectDataAccessorsFactory();
            dataAccessorsFactory.Initialize(sharedServices.GetService<StoreBase>());
            var bridgeAccessor = dataAccessorsFactory.GetDataAccessor<IBridgeDataAccessor>();
            var discoveredInterfacesAccessor = dataAccessorsFactory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>();
            var toplologyConnectionsAccessor = dataAccessorsFactory.GetDataAccessor<IConnectionsDataAccessor>();
            var l2Connections = bridgeAccessor.GetAllNodeL2Connections();
            var l3Links = toplologyConnectionsAccessor.GetAllTopologyData();
            var interfaces = discoveredInterfacesAccessor.GetAllInterfaces();
            bool updateNeeded = false;
            foreach (var topologyEntry in l3Links)
            {
                if (!string.IsNullOrEmpty(topologyEntry.MappedMacAddress))
                {
                    if (!topologyEntry.MappedInterfaceID.HasValue)
                    {
                        // Collects the MACs that the bridge table reports on the link's source
                        // node and port.
                        var l2MACs = l2Connections.Where(x => x.NodeId == topologyEntry.SourceNodeID && x.Port == topologyEntry.PortId).Select(x => x.MacAddress).ToList();
                        // The candidate must sit on the link's target node, carry one of those
                        // MACs and report a nonzero speed. Among several matches the lowest speed
                        // is taken: interfaces of speed 100 and 1000 on the target node yield the
                        // 100 one.
                        var matchingInterface = interfaces
                            .Where(x => l2MACs.Contains(x.PhysicalAddress) && x.DiscoveredNodeId == topologyEntry.MappedNodeID && x.InterfaceSpeed != 0)
                            .OrderBy(x => x.InterfaceSpeed)
                            .FirstOrDefault();
                        if (matchingInterface != null)
                        {
                            topologyEntry.MappedInterfaceID = matchingInterface.DiscoveredInterfaceId;
                            // The MAC is replaced with the chosen interface's own physical
                            // address, which is one of the bridge-table MACs gathered above.
                            topologyEntry.MappedMacAddress = matchingInterface.PhysicalAddress;
                            updateNeeded = true;
                        }
                    }
                }
            }
            // The whole topology table is rewritten only when at least one entry changed, so a
            // pass with no matches writes nothing.
            if (updateNeeded)
            {
                toplologyConnectionsAccessor.RewriteTopologyData(l3Links);
            }
            
        }
        public override string ProcessorName => KnownCalculationResultProcessors.MissingBridgeLinksProcessor;
    }

    internal class NetworkSegmentConnectionsProcessor : CalculationResultLinksProcessor
    {
        public override string ProcessorName => KnownCalculationResultProcessors.NetworkSegmentLinksProcessor;

        /// <summary>
        /// A null node list gives an empty sequence rather than an exception.
        /// </summary>
        protected IEnumerable<ILinkTo> FilterLinks(IEnumerable<INode> nodes)
        {
            if (nodes == null)
            {
                return new List<ILinkTo>(); 
            }
            return nodes.SelectMany(n => n.GetLinksOfType<NetworkSegmentMembershipLink>());
        }

        protected override List<ITopologyConnection> ProcessInternal(Result calculationResult, IList<INodeTopologyInterface> interfaces, List<ProviderConfig> dataProviderConfig)
        {
            var edges = FilterLinks(calculationResult.Nodes);

            var result = new List<ITopologyConnection>();


            // The single-link setting is read from the shared CalculationConfiguration, not from
            // the dataProviderConfig parameter.
            var storeSingleLinkedSegmentsConfig = sharedServices
                .GetService<CalculationConfiguration>()
                .DataProviderConfig
                .FirstOrDefault(p=>p.Key == KnownDataProviderConfigs.StoreSingleLinkedSegments);
            bool storeWithSingleLink = false;
            if (storeSingleLinkedSegmentsConfig != null)
            {
                // A missing key or a value that is not "true" or "false" leaves
                // storeWithSingleLink false, so single-linked segments are dropped by default.
                bool.TryParse(storeSingleLinkedSegmentsConfig.Value, out storeWithSingleLink);
            }
            // The builder type comes from provider configuration, and without it no edge can be
            // made, so the method throws.
            var topologyConnectionBuilder = ConfigObjectTypeFactory.CreateInstanse<ITopologyConnectionBuilder>(dataProviderConfig, KnownConfigs.TopologyConnectionBuilder);
            if (topologyConnectionBuilder == null)
            {
                throw new ArgumentNullException("topologyConnectionBuilder");
            }
            // First throws if a link end is missing from Nodes. When single-link storing is off, a
            // link is kept only if its segment has more than one membership link.
            result.AddRange(
                edges.
                Select(link => new { link, SrcNodeId = calculationResult.Nodes.First(n => n.Id == link.SourceNodeId).GetFeature<NodeID>().Value.Value }).
                Select(a => new { a.link, src = a.SrcNodeId, target = calculationResult.Nodes.First(n => n.Id == a.link.TargetNodeId).GetFeature<NodeID>().Value.Value }).
                Where(a => storeWithSingleLink || (!storeWithSingleLink && calculationResult.Nodes.First(n => n.Id == a.link.SourceNodeId).GetLinksOfType<NetworkSegmentMembershipLink>().Count() > 1)).
                Select(a =>
                    topologyConnectionBuilder.CreateTopologyEdge(TopologyConnectionType.NetworkSegment, a.src, a.target)
                    ));

            // Each edge in result runs from the node holding a membership link to that link's
            // target, so reverse copies appear only when both ends carry links to each other;
            // RemoveRedundancy keeps one of each pair.
            return RemoveRedundancy(result);
        }
    }

    /// <summary>
    /// Saves network-segment nodes from the calculation result as discovered nodes.
    /// </summary>
    internal class NetworkSegmentProcessor : CalculationNodesProcessorBase
    {
        public override string ProcessorName => KnownCalculationResultProcessors.NetworkSegmentProcessor;

        protected override void ProcessInternal(IDiscoveredNodesDataAccessor nodesAccessor, Result calculationResult)
        {
            int firstShadowId = GetShadowIdAndCreateProperty(nodesAccessor);
            List<DiscoveredNodeEntry> discoveredList = new List<DiscoveredNodeEntry>();
            // Only nodes whose NodeID is at or above the ID returned by
            // GetShadowIdAndCreateProperty are considered.
            foreach (var node in calculationResult.Nodes.Where(n => (n.HasFeature<NodeID>() && n.GetFeature<NodeID>().Value.Value >= firstShadowId)))
            {

                if (ShouldProcess(node))
                {
                    var storeSingleLinkedSegmentsConfig = sharedServices
                    .GetService<CalculationConfiguration>()
                    .DataProviderConfig
                    .FirstOrDefault(p => p.Key == KnownDataProviderConfigs.StoreSingleLinkedSegments);
                    bool storeWithSingleLink = false;
                    if (storeSingleLinkedSegmentsConfig != null)
                    {
                        bool.TryParse(storeSingleLinkedSegmentsConfig.Value, out storeWithSingleLink);
                    }
                    // A node is stored when it has any links and either single-link storing is on
                    // or its membership-link count is not exactly one. A node with no membership
                    // links but other links still passes, unlike the stricter "more than one" test
                    // in NetworkSegmentConnectionsProcessor.
                    if (node.GetLinks().Any()
                        && (
                            storeWithSingleLink ||
                            (!storeWithSingleLink && node.GetLinksOfType<NetworkSegmentMembershipLink>().Count() != 1)
                        )
                    )
                    {
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();

                        sb.Clear();
                        var node2Create = new DiscoveredNodeEntry
                        {
                            NodeID = node.GetFeature<NodeID>().Value.Value,
                        };
                        var nsF = node.GetFeature<ValteMex.NTM.Topology.Calculation.Features.NetworkSegment>();
                        var ns = nsF.Value;
                        sb.AppendFormat("{0}{2}{1}",
                            ns.Type == ValteMex.NTM.Topology.Calculation.Features.NetworkSegmentType.Subnet ? ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_99 : ValteMex.NTM.Strings.Resources.LSLIBCODE_VB0_100,
                            ns.Type == ValteMex.NTM.Topology.Calculation.Features.NetworkSegmentType.Subnet ? $"{ns.Subnet.SubnetIP}/{ValteMex.NTM.Common.Helpers.SubnetHelper.SubnetToCIDR(ns.Subnet.SubnetMask)}" : $"{ns.Range.Start} - {ns.Range.End}",
                            Environment.NewLine
                        );
                        node2Create.HostName = sb.ToString();
                        node2Create.Roles.Add(Common.Enums.NodeRole.NetworkSegment);
                        discoveredList.Add(node2Create);
                    }
                }
            }
            // The store call runs even when no node qualified, with an empty list.
            nodesAccessor.StoreDiscoveredNodes(discoveredList);
        }

        protected override bool ShouldProcess(INode node)
        {
            return node.HasFeature(NtmKnownTopologyFeatures.NetworkSegment);
        }
    }
}
