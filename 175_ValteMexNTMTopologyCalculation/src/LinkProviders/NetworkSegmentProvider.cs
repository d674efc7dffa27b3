/*
 * Offers a link provider that creates one new node per pending subnet or IP range, each carrying a
 * NetworkSegment feature and a generated node ID. Pending items are copied into hash sets, and
 * GetNewNode offers ranges before subnets. Actualize or RejectDuplicate removes a node's segment
 * from the pending sets. The provider returns no links to current nodes, so its only output is new
 * segment nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Topology.Calculation.Features;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Topology.Framework.Common;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.LinkProviders
{
    public static class NetworkSegmentProvider
    {
        public static ILinkProvider CreateBySubnetsAndRanges(string name,
            Func<int> getNodeId,
            INodeFactory nodeFactory,
            IEnumerable<IpAddressRange> ranges,
            IEnumerable<Subnet> subnets)
        {
           return new NetworkSegmentByRangesAndSubnets(name, getNodeId, nodeFactory,ranges, subnets);           
        }

        #region nested classes

        private class NetworkSegmentByRangesAndSubnets : ILinkProvider
        {
            /// <summary>
            /// Must match the feature identifier that NetworkSegment uses, or Actualize would never
            /// find the segment feature.
            /// </summary>
            private const int NetworkSegmentFeatureId = 342;
            private readonly string name;
            private readonly Func<int> generateNodeID;
            private readonly INodeFactory nodeFactory;
            /// <summary>
            /// These sets are copies of the caller's sequences; duplicates collapse, and removal
            /// relies on the equality and hashing of IpAddressRange and Subnet.
            /// </summary>
            private readonly HashSet<IpAddressRange> ranges;
            private readonly HashSet<Subnet> subnets;

            public NetworkSegmentByRangesAndSubnets(string name, Func<int> generateNodeID, INodeFactory nodeFactory, IEnumerable<IpAddressRange> ranges, IEnumerable<Subnet> subnets)
            {
                if (String.IsNullOrEmpty(name))
                    throw new ArgumentNullException("name");

                if (generateNodeID == null)
                    throw new ArgumentNullException("generateNodeID");

                if (nodeFactory == null)
                    throw new ArgumentNullException("nodeFactory");

                if (ranges == null)
                    throw new ArgumentNullException("ranges");

                if (subnets == null)
                    throw new ArgumentNullException("subnets");

                this.name = name;
                this.generateNodeID = generateNodeID;
                this.nodeFactory = nodeFactory;
                this.ranges = new HashSet<IpAddressRange>(ranges);
                this.subnets = new HashSet<Subnet>(subnets);
            }

            /// <summary>
            /// Removes the node's segment from the pending set of its kind, so it is not offered
            /// again; a node without the feature is ignored.
            /// </summary>
            public void Actualize(INode nodeInfo)
            {
                var feature = nodeInfo.GetFeature<NetworkSegment>(NetworkSegmentFeatureId);
                if (feature.IsNone)
                    return;

                if (feature.Value.Type == NetworkSegmentType.Subnet)
                {
                    subnets.Remove(feature.Value.Subnet);
                }
                if (feature.Value.Type == NetworkSegmentType.Range)
                {
                    ranges.Remove(feature.Value.Range);
                }

            }

            public IEnumerable<ILinkTo> GetLinksToCurrentNodes(INode nodeInfo)
            {
                return Enumerable.Empty<ILinkTo>();
            }

            public override string ToString()
            {
                return name;
            }

            /// <summary>
            /// Picks an arbitrary pending item, since hash-set order is unspecified, taking ranges
            /// before subnets, and does not remove it. The item stays pending until Actualize or
            /// RejectDuplicate drops it, so without one of those calls the same segment is offered
            /// again. Returns none once both sets are empty.
            /// </summary>
            public Maybe<INode> GetNewNode(INode nodeInfo)
            {
                var nextRange = ranges.FirstOrDefault();
                INode node;
                if (nextRange == null)
                {
                    var nextSubnet = subnets.FirstOrDefault();
                    if (nextSubnet == null)
                        return Maybe.None<INode>();

                    node = nodeFactory.Create();
                    node.SetFeature(NodeID.TryCreate(generateNodeID()));
                    node.SetFeature(new NetworkSegment(nextSubnet));
                    return Maybe.Some(node);
                }

                node = nodeFactory.Create();
                node.SetFeature(NodeID.TryCreate(generateNodeID()));
                node.SetFeature(new NetworkSegment(nextRange));
                return Maybe.Some(node);
            }

            /// <summary>
            /// Both nodes' segments leave the pending sets, so neither is generated again.
            /// </summary>
            public void RejectDuplicate(INode existingNode, INode duplicate)
            {
                Actualize(existingNode);
                Actualize(duplicate);
            }

            public bool CanGenerateNodes => true;
            
        }

        #endregion
    }
}
