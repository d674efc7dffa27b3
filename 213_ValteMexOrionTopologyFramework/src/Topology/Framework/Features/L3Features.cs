using System;
using System.Linq;
using System.Net;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Links;

namespace ValteMex.Orion.Topology.Framework.Features
{
    /// <summary>
    /// A network mask as its prefix length.
    /// </summary>
    public sealed class CidrMask : IEquatable<CidrMask>
    {
        private CidrMask(int length)
        {
            Length = length;
        }

        public int Length { get; private set; }

        /// <summary>
        /// From a dotted mask ("255.255.255.0") or a prefix length ("24"); null when neither.
        /// </summary>
        public static CidrMask Create(string mask)
        {
            int length;
            if (int.TryParse(mask, out length))
            {
                return length >= 0 && length <= 128 ? new CidrMask(length) : null;
            }

            IPAddress address;
            if (mask == null || !IPAddress.TryParse(mask, out address))
            {
                return null;
            }

            var bits = address.GetAddressBytes().SelectMany(b => Enumerable.Range(0, 8).Select(i => (b & (0x80 >> i)) != 0)).ToList();
            var prefix = bits.TakeWhile(b => b).Count();
            return bits.Skip(prefix).Any(b => b) ? null : new CidrMask(prefix);
        }

        public bool Equals(CidrMask other)
        {
            return other != null && other.Length == Length;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CidrMask);
        }

        public override int GetHashCode()
        {
            return Length;
        }

        public override string ToString()
        {
            return Length.ToString();
        }
    }

    /// <summary>
    /// One address of a node's interface.
    /// </summary>
    public sealed class InterfaceAddress : IEquatable<InterfaceAddress>
    {
        private InterfaceAddress(IpAddress ip, CidrMask mask, Maybe<IfIndex> ifIndex)
        {
            IP = ip;
            Mask = mask;
            IfIndex = ifIndex;
        }

        public IpAddress IP { get; private set; }

        public CidrMask Mask { get; private set; }

        public Maybe<IfIndex> IfIndex { get; private set; }

        public Subnet Subnet => Subnet.Create(IP, Mask);

        public static InterfaceAddress Create(IpAddress ip, CidrMask mask, Maybe<IfIndex> ifIndex)
        {
            return ip == null || mask == null ? null : new InterfaceAddress(ip, mask, ifIndex);
        }

        public bool Equals(InterfaceAddress other)
        {
            return other != null && IP.Equals(other.IP) && Mask.Equals(other.Mask);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as InterfaceAddress);
        }

        public override int GetHashCode()
        {
            return IP.GetHashCode();
        }
    }

    /// <summary>
    /// The addresses of a node's interfaces.
    /// </summary>
    public sealed class InterfaceAddressList : ListFeature<InterfaceAddress>
    {
        public override int FeatureID => Features.FeatureID.NODE_INTERFACE_ADDRESS_LIST;
    }

    /// <summary>
    /// One route: a destination network reached through a next hop (indirect) or on an interface (direct).
    /// </summary>
    public sealed class RouteTableEntry : IEquatable<RouteTableEntry>
    {
        private RouteTableEntry(Subnet destination, IpAddress nextHop, IfIndex ifIndex, bool isDirect)
        {
            Destination = destination;
            NextHop = nextHop;
            IfIndex = ifIndex;
            IsDirect = isDirect;
        }

        public Subnet Destination { get; private set; }

        public IpAddress NextHop { get; private set; }

        public IfIndex IfIndex { get; private set; }

        public bool IsDirect { get; private set; }

        /// <summary>
        /// Null without a destination or next hop.
        /// </summary>
        public static RouteTableEntry Create(Subnet destination, IpAddress nextHop, IfIndex ifIndex, bool isDirect)
        {
            return destination == null || nextHop == null ? null : new RouteTableEntry(destination, nextHop, ifIndex, isDirect);
        }

        public bool Equals(RouteTableEntry other)
        {
            return other != null && Destination.Equals(other.Destination) && NextHop.Equals(other.NextHop) && IsDirect == other.IsDirect;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as RouteTableEntry);
        }

        public override int GetHashCode()
        {
            return Destination.GetHashCode() ^ NextHop.GetHashCode();
        }
    }

    /// <summary>
    /// The route table of a node.
    /// </summary>
    public sealed class RouteTableEntryList : ListFeature<RouteTableEntry>
    {
        public override int FeatureID => Features.FeatureID.NODE_ROUTE_TABLE;
    }
}

namespace ValteMex.Orion.Topology.Framework.Links
{
    using ValteMex.Orion.Topology.Framework.Features;

    /// <summary>
    /// An IP network: its base address and mask.
    /// </summary>
    public sealed class Subnet : IEquatable<Subnet>
    {
        private Subnet(IpAddress ip, CidrMask mask)
        {
            IP = ip;
            Mask = mask;
        }

        public IpAddress IP { get; private set; }

        public CidrMask Mask { get; private set; }

        /// <summary>
        /// The base address is the given address with the host bits cleared; null when either part is missing.
        /// </summary>
        public static Subnet Create(IpAddress ip, CidrMask mask)
        {
            if (ip == null || mask == null)
            {
                return null;
            }

            return new Subnet(IpAddress.Create(new IPAddress(Apply(ip.ToIP().GetAddressBytes(), mask.Length))), mask);
        }

        public bool Contains(IpAddress ip)
        {
            var bytes = ip.ToIP().GetAddressBytes();
            var mine = IP.ToIP().GetAddressBytes();
            return bytes.Length == mine.Length && Apply(bytes, Mask.Length).SequenceEqual(mine);
        }

        private static byte[] Apply(byte[] bytes, int length)
        {
            var result = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                var bits = Math.Max(0, Math.Min(8, length - i * 8));
                result[i] = (byte)(bytes[i] & (0xFF << (8 - bits)));
            }

            return result;
        }

        public bool Equals(Subnet other)
        {
            return other != null && IP.Equals(other.IP) && Mask.Equals(other.Mask);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Subnet);
        }

        public override int GetHashCode()
        {
            return IP.GetHashCode() ^ Mask.GetHashCode();
        }

        public override string ToString()
        {
            return IP + "/" + Mask;
        }
    }
}
