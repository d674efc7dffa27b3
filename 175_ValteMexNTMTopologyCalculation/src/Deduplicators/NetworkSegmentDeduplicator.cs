/*
 * Treats nodes as duplicates when their network segments intersect. Actualize records each node's
 * segment by node ID, and DetectDuplicate compares a tested node's segment against those records,
 * so detection only sees nodes actualized earlier on the same instance. Nodes without a
 * NetworkSegment feature are neither recorded nor matched.
 */
namespace ValteMex.NTM.Topology.Calculation.Deduplicators
{
    using Common;
    using Features;
    using Logging;
    using Orion.Topology.Framework.Common;
    using Orion.Topology.Framework.Engine;
    using System.Collections.Generic;

    internal sealed class NetworkSegmentDeduplicator : IDuplicateDetector
    {
        public Maybe<NID> DetectDuplicate(INode testedNode)
        {
            var currentSegment = testedNode.GetFeature<NetworkSegment>(NtmKnownTopologyFeatures.NetworkSegment);

            if (currentSegment.IsNone)
            {
                return Maybe<NID>.None;
            }

            // When several recorded segments intersect, the dictionary's enumeration order decides
            // which node ID is returned, because the first match wins.
            foreach (var segment in knownSegments)
            {
                if (segment.Value.IsIntersected(currentSegment.Value))
                {
                    log.WarnFormat("Tested node {0} detected as duplicate for {1}", testedNode.Id, segment.Key.Value);
                    return Maybe<NID>.Some(segment.Key);
                }
            }

            return Maybe<NID>.None;
        }

        public void Actualize(INode node)
        {
            var segment = node.GetFeature<NetworkSegment>(NtmKnownTopologyFeatures.NetworkSegment);

            if (segment.IsNone)
            {
                return;
            }

            // Actualizing the same node ID again replaces its earlier segment rather than adding a
            // second entry.
            if (knownSegments.ContainsKey(node.Id))
            {
                knownSegments[node.Id] = segment.Value;
            }
            else
            {
                knownSegments.Add(node.Id, segment.Value);
            }
        }

        private static readonly Log log = new Log();
        private readonly Dictionary<NID, NetworkSegment> knownSegments = new Dictionary<NID, NetworkSegment>();
    }
}
