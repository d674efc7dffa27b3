using System;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.Orion.Topology.Framework.Links
{
    /// <summary>
    /// The port at one end of a layer 2 link, known by its interface index or by its name.
    /// </summary>
    public sealed class Layer2PortInfo : IEquatable<Layer2PortInfo>
    {
        private Layer2PortInfo(IfIndex ifIndex, IfName ifName)
        {
            IfIndex = ifIndex;
            IfName = ifName;
        }

        public IfIndex IfIndex { get; private set; }

        public IfName IfName { get; private set; }

        /// <summary>
        /// Null without an index.
        /// </summary>
        public static Layer2PortInfo MakeFromIfIndex(IfIndex ifIndex)
        {
            return ifIndex == null ? null : new Layer2PortInfo(ifIndex, null);
        }

        /// <summary>
        /// Null without a name.
        /// </summary>
        public static Layer2PortInfo MakeFromIfName(IfName ifName)
        {
            return ifName == null ? null : new Layer2PortInfo(null, ifName);
        }

        /// <summary>
        /// The interface index, looked up in the node's name map when the port is known by name.
        /// </summary>
        public IfIndex ResolveIfIndex(InterfaceIndexMap map)
        {
            return IfIndex ?? map?.Find(IfName);
        }

        public bool Equals(Layer2PortInfo other)
        {
            return other != null && Equals(IfIndex, other.IfIndex) && Equals(IfName, other.IfName);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Layer2PortInfo);
        }

        public override int GetHashCode()
        {
            return (IfIndex?.GetHashCode() ?? 0) ^ (IfName?.GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return IfIndex != null ? "ifIndex " + IfIndex : "ifName " + IfName;
        }
    }
}
