using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.Orion.Topology.Framework.Features
{
    /// <summary>
    /// A bridge port number (dot1dBasePort), 1 and up.
    /// </summary>
    public sealed class PortID : IEquatable<PortID>
    {
        private PortID(int value)
        {
            Value = value;
        }

        public int Value { get; private set; }

        public static PortID TryCreate(int value)
        {
            return value > 0 ? new PortID(value) : null;
        }

        public bool Equals(PortID other)
        {
            return other != null && other.Value == Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PortID);
        }

        public override int GetHashCode()
        {
            return Value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    /// <summary>
    /// A list feature: the pairs or values a provider collected for one node, each once.
    /// </summary>
    public abstract class ListFeature<TItem> : IFeature, IGetHash, IFeatureMerge
    {
        private readonly List<TItem> items = new List<TItem>();

        public abstract int FeatureID { get; }

        public IList<TItem> Items => items.AsReadOnly();

        public bool Add(TItem item)
        {
            if (item == null || items.Contains(item))
            {
                return false;
            }

            items.Add(item);
            return true;
        }

        /// <summary>
        /// The kept node gets the duplicate's items that it lacks.
        /// </summary>
        public bool Merge(INode existingNode, INode duplicate)
        {
            var other = duplicate.GetFeature<IFeature>(FeatureID);
            var mine = existingNode.GetFeature<IFeature>(FeatureID);
            if (other.IsNone || ReferenceEquals(other.Value, mine.HasValue ? mine.Value : null))
            {
                return false;
            }

            if (mine.IsNone)
            {
                existingNode.SetFeature(other.Value);
                return true;
            }

            var target = (ListFeature<TItem>)mine.Value;
            return ((ListFeature<TItem>)other.Value).items.Aggregate(false, (any, item) => target.Add(item) || any);
        }

        public int GetHash()
        {
            return items.Aggregate(0, (hash, item) => hash + item.GetHashCode());
        }

        public override string ToString()
        {
            return GetType().Name + " (" + items.Count + ")";
        }
    }

    /// <summary>
    /// The node's own hardware addresses.
    /// </summary>
    public sealed class MacAddressList : ListFeature<MacAddress>
    {
        public override int FeatureID => Features.FeatureID.NODE_MAC_LIST;
    }

    /// <summary>
    /// The bridge forwarding table of a switch: which hardware address it learned on which port.
    /// </summary>
    public sealed class CamTable : ListFeature<Tuple<PortID, MacAddress>>
    {
        public override int FeatureID => Features.FeatureID.NODE_CAM_TABLE;

        public IEnumerable<MacAddress> GetMacs(PortID port)
        {
            return Items.Where(i => i.Item1.Equals(port)).Select(i => i.Item2);
        }
    }

    /// <summary>
    /// Interface names to interface indexes of a node.
    /// </summary>
    public sealed class InterfaceIndexMap : ListFeature<Tuple<IfName, IfIndex>>
    {
        public override int FeatureID => Features.FeatureID.NODE_INTERFACE_INDEX_MAP;

        public IfIndex Find(IfName name)
        {
            return Items.Where(i => i.Item1.Equals(name)).Select(i => i.Item2).FirstOrDefault();
        }
    }

    /// <summary>
    /// Bridge ports to interface indexes of a switch.
    /// </summary>
    public sealed class PortInterfaceMap : ListFeature<Tuple<PortID, IfIndex>>
    {
        public override int FeatureID => Features.FeatureID.NODE_PORT_INTERFACE_MAP;

        public IfIndex Find(PortID port)
        {
            return Items.Where(i => i.Item1.Equals(port)).Select(i => i.Item2).FirstOrDefault();
        }
    }
}
