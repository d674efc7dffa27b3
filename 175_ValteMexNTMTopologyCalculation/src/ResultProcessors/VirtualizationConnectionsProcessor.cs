/*
 * Turns the VirtualizationLink links found on calculated nodes into VirtualizationHost topology
 * connections. FilterLinks gathers the links. ProcessInternal maps each link's source and target
 * node to the value of its NodeID feature and builds one edge per link with a builder created from
 * the provider config. It then passes the list to RemoveRedundancy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Features;
using ValteMex.NTM.Topology.Calculation.Links;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.NTM.Topology.Calculation.ResultProcessors;
using ValteMex.Orion.Topology.Common;
using ValteMex.Orion.Topology.Common.Enums;
using ValteMex.Orion.Topology.Common.Interfaces;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.ResultProcessors
{
    internal class VirtualizationConnectionsProcessor : CalculationResultLinksProcessor
    {
        private const int NodeIdFeature = 1;

        public override string ProcessorName { get { return KnownCalculationResultProcessors.VmLinksProcessor; } }

        protected IEnumerable<ILinkTo> FilterLinks(IEnumerable<INode> nodes)
        {
            // A null node set yields no links, so ProcessInternal then builds no edges.
            if (nodes == null)
            {
                return new List<ILinkTo>();
            }

            var pluginLinksList = new List<ILinkTo>();

            foreach (var node in nodes)
            {
                pluginLinksList.AddRange(node.GetLinksOfType<VirtualizationLink>());
            }

            return pluginLinksList;
        }

        protected override List<ITopologyConnection> ProcessInternal(Result calculationResult,
             IList<INodeTopologyInterface> interfaces, List<ProviderConfig> dataProviderConfig)
        {
            var links = FilterLinks(calculationResult.Nodes);

            var res = new List<ITopologyConnection>();
            // A null builder stops processing with ArgumentNullException before any edge is made.
            var topologyConnectionBuilder = ConfigObjectTypeFactory.CreateInstanse<ITopologyConnectionBuilder>(
                dataProviderConfig, KnownConfigs.TopologyConnectionBuilder);
            if (topologyConnectionBuilder == null)
            {
                throw new ArgumentNullException("topologyConnectionBuilder");
            }

            // Each link's source and target Id must match a node in calculationResult.Nodes, or
            // First throws InvalidOperationException. The edge carries only the two node IDs; its
            // interfaces are null and the other arguments are empty or false.
            res.AddRange(links.Select(link => Tuple.Create(link,
                    calculationResult.Nodes.First(n => n.Id == link.SourceNodeId).GetFeature<NodeID>(NodeIdFeature).Value.Value))
                .Select(a => Tuple.Create(a,
                    calculationResult.Nodes.First(n => n.Id == a.Item1.TargetNodeId).GetFeature<NodeID>(NodeIdFeature).Value.Value))
                .Select(a => topologyConnectionBuilder.CreateTopologyEdge(TopologyConnectionType.VirtualizationHost, a.Item1.Item2, a.Item2,
                    null, null, 0, string.Empty, null, string.Empty, string.Empty, false, false)));
            
            return RemoveRedundancy(res);
        }
    }
}
