using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.Orion.Topology.Framework.Actions.DuplicateDetectors
{
    /// <summary>
    /// A node duplicates the known node that shares one of its keys.
    /// </summary>
    public abstract class KeyDuplicateDetector<TKey> : IDuplicateDetector
    {
        private readonly Dictionary<TKey, NID> known = new Dictionary<TKey, NID>();

        protected abstract IEnumerable<TKey> Keys(INode node);

        protected virtual bool MayMerge(INode testedNode, NID knownNode)
        {
            return true;
        }

        public Maybe<NID> DetectDuplicate(INode testedNode)
        {
            foreach (var key in Keys(testedNode))
            {
                NID id;
                if (known.TryGetValue(key, out id) && !id.Equals(testedNode.Id) && MayMerge(testedNode, id))
                {
                    return Maybe.Some(id);
                }
            }

            return Maybe<NID>.None;
        }

        public void Actualize(INode node)
        {
            foreach (var key in Keys(node))
            {
                if (!known.ContainsKey(key))
                {
                    known.Add(key, node.Id);
                }
            }
        }
    }

    /// <summary>
    /// Nodes that share an address are one.
    /// </summary>
    public sealed class IpAddressDuplicateDetector : KeyDuplicateDetector<IpAddress>
    {
        protected override IEnumerable<IpAddress> Keys(INode node)
        {
            return NodeKeys.Ips(node);
        }
    }

    /// <summary>
    /// Nodes that share an address are one, unless both are stored nodes with different ids.
    /// </summary>
    public sealed class IpAddressNodeIdDuplicateDetector : KeyDuplicateDetector<IpAddress>
    {
        private readonly Dictionary<NID, NodeID> ids = new Dictionary<NID, NodeID>();

        protected override IEnumerable<IpAddress> Keys(INode node)
        {
            var id = NodeKeys.Id(node).FirstOrDefault();
            if (id != null)
            {
                ids[node.Id] = id;
            }

            return NodeKeys.Ips(node);
        }

        protected override bool MayMerge(INode testedNode, NID knownNode)
        {
            NodeID knownId;
            var testedId = NodeKeys.Id(testedNode).FirstOrDefault();
            return testedId == null || !ids.TryGetValue(knownNode, out knownId) || knownId.Equals(testedId);
        }
    }

    /// <summary>
    /// Nodes with one system name are one.
    /// </summary>
    public sealed class SysnameDuplicateDetector : KeyDuplicateDetector<Sysname>
    {
        protected override IEnumerable<Sysname> Keys(INode node)
        {
            var name = node.GetFeature<Sysname>(FeatureID.NODE_SYSTEM_NAME);
            return name.HasValue ? new[] { name.Value } : new Sysname[0];
        }
    }

    /// <summary>
    /// Nodes with one spanning tree bridge id are one.
    /// </summary>
    public sealed class StpBridgeIdDuplicateDetector : KeyDuplicateDetector<StpBridgeID>
    {
        protected override IEnumerable<StpBridgeID> Keys(INode node)
        {
            var id = node.GetFeature<StpBridgeID>(FeatureID.NODE_STP_BRIDGE_ID);
            return id.HasValue ? new[] { id.Value } : new StpBridgeID[0];
        }
    }
}
