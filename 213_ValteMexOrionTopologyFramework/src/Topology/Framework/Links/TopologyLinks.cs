using System;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.Orion.Topology.Framework.Links
{
    /// <summary>
    /// A link that one node's polled data names (a CDP or LLDP neighbour, a next hop): from the node that
    /// reported it to the node it names. Equal when the ends and the generator are.
    /// </summary>
    public class DirectLink : ILinkTo, IEquatable<DirectLink>
    {
        public DirectLink(NID sourceNodeId, NID targetNodeId, string generator)
        {
            SourceNodeId = sourceNodeId;
            TargetNodeId = targetNodeId;
            Generator = generator;
        }

        public NID SourceNodeId { get; private set; }

        public NID TargetNodeId { get; private set; }

        public string Generator { get; private set; }

        public virtual ILinkTo Copy()
        {
            return new DirectLink(SourceNodeId, TargetNodeId, Generator);
        }

        public virtual Maybe<ILinkTo> CreateInverted()
        {
            return Maybe.Some<ILinkTo>(new DirectLink(TargetNodeId, SourceNodeId, Generator));
        }

        public bool Equals(DirectLink other)
        {
            return other != null && other.GetType() == GetType() && SourceNodeId.Equals(other.SourceNodeId)
                   && TargetNodeId.Equals(other.TargetNodeId) && Generator == other.Generator && EqualPorts(other);
        }

        protected virtual bool EqualPorts(DirectLink other)
        {
            return true;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DirectLink);
        }

        public override int GetHashCode()
        {
            return SourceNodeId.GetHashCode() ^ TargetNodeId.GetHashCode();
        }

        public override string ToString()
        {
            return "Src: " + SourceNodeId + " Target: " + TargetNodeId + " (" + Generator + ")";
        }
    }

    /// <summary>
    /// A layer 2 link between two ports; a port that the data does not name is null.
    /// </summary>
    public class Layer2PortLink : DirectLink
    {
        public Layer2PortLink(NID sourceNodeId, Layer2PortInfo sourcePort, NID targetNodeId, Layer2PortInfo targetPort, string generator)
            : base(sourceNodeId, targetNodeId, generator)
        {
            SourcePort = sourcePort;
            TargetPort = targetPort;
        }

        public Layer2PortInfo SourcePort { get; private set; }

        public Layer2PortInfo TargetPort { get; private set; }

        public override ILinkTo Copy()
        {
            return new Layer2PortLink(SourceNodeId, SourcePort, TargetNodeId, TargetPort, Generator);
        }

        public override Maybe<ILinkTo> CreateInverted()
        {
            return Maybe.Some<ILinkTo>(new Layer2PortLink(TargetNodeId, TargetPort, SourceNodeId, SourcePort, Generator));
        }

        protected override bool EqualPorts(DirectLink other)
        {
            var link = (Layer2PortLink)other;
            return Equals(SourcePort, link.SourcePort) && Equals(TargetPort, link.TargetPort);
        }

        public override string ToString()
        {
            return base.ToString() + " ports " + SourcePort + " - " + TargetPort;
        }
    }

    /// <summary>
    /// A switch port's forwarding table names a hardware address of the target node. It cannot be inverted:
    /// the target's port is not known.
    /// </summary>
    public sealed class CamLink : DirectLink
    {
        public CamLink(NID switchNodeId, PortID port, NID targetNodeId, MacAddress mac, string generator)
            : base(switchNodeId, targetNodeId, generator)
        {
            Port = port;
            Mac = mac;
        }

        public PortID Port { get; private set; }

        public MacAddress Mac { get; private set; }

        public override ILinkTo Copy()
        {
            return new CamLink(SourceNodeId, Port, TargetNodeId, Mac, Generator);
        }

        public override Maybe<ILinkTo> CreateInverted()
        {
            return Maybe<ILinkTo>.None;
        }

        protected override bool EqualPorts(DirectLink other)
        {
            var link = (CamLink)other;
            return Port.Equals(link.Port) && Mac.Equals(link.Mac);
        }
    }

    /// <summary>
    /// A layer 3 link: two nodes on one subnet, or a router and its next hop.
    /// </summary>
    public sealed class Layer3Link : DirectLink
    {
        public Layer3Link(NID sourceNodeId, IfIndex sourceIfIndex, NID targetNodeId, IfIndex targetIfIndex, Subnet subnet, string generator)
            : base(sourceNodeId, targetNodeId, generator)
        {
            SourceIfIndex = sourceIfIndex;
            TargetIfIndex = targetIfIndex;
            Subnet = subnet;
        }

        public IfIndex SourceIfIndex { get; private set; }

        public IfIndex TargetIfIndex { get; private set; }

        public Subnet Subnet { get; private set; }

        public override ILinkTo Copy()
        {
            return new Layer3Link(SourceNodeId, SourceIfIndex, TargetNodeId, TargetIfIndex, Subnet, Generator);
        }

        public override Maybe<ILinkTo> CreateInverted()
        {
            return Maybe.Some<ILinkTo>(new Layer3Link(TargetNodeId, TargetIfIndex, SourceNodeId, SourceIfIndex, Subnet, Generator));
        }

        protected override bool EqualPorts(DirectLink other)
        {
            var link = (Layer3Link)other;
            return Equals(SourceIfIndex, link.SourceIfIndex) && Equals(TargetIfIndex, link.TargetIfIndex) && Equals(Subnet, link.Subnet);
        }
    }
}
