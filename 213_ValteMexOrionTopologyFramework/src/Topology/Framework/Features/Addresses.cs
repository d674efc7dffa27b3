using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.Orion.Topology.Framework.Features
{
    /// <summary>
    /// An IPv4 or IPv6 address.
    /// </summary>
    public sealed class IpAddress : IEquatable<IpAddress>, IComparable<IpAddress>
    {
        private readonly IPAddress address;

        private IpAddress(IPAddress address)
        {
            this.address = address;
        }

        /// <summary>
        /// Null when the text is not an address.
        /// </summary>
        public static IpAddress TryCreate(string value)
        {
            IPAddress address;
            return !string.IsNullOrWhiteSpace(value) && IPAddress.TryParse(value.Trim(), out address) ? new IpAddress(address) : null;
        }

        public static IpAddress Create(IPAddress address)
        {
            return address == null ? null : new IpAddress(address);
        }

        public bool IsIPv4 => address.AddressFamily == AddressFamily.InterNetwork;

        public bool IsIPv6 => address.AddressFamily == AddressFamily.InterNetworkV6;

        public IPAddress ToIP()
        {
            return address;
        }

        public bool Equals(IpAddress other)
        {
            return other != null && address.Equals(other.address);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IpAddress);
        }

        public override int GetHashCode()
        {
            return address.GetHashCode();
        }

        public override string ToString()
        {
            return address.ToString();
        }

        public bool IsLoopback()
        {
            return IPAddress.IsLoopback(address);
        }

        /// <summary>
        /// The unspecified address (0.0.0.0 or ::).
        /// </summary>
        public bool IsEmpty()
        {
            return address.Equals(IPAddress.Any) || address.Equals(IPAddress.IPv6Any);
        }

        /// <summary>
        /// IPv4 before IPv6, then byte by byte.
        /// </summary>
        public int CompareTo(IpAddress other)
        {
            if (other == null)
                return 1;
            byte[] mine = address.GetAddressBytes(), theirs = other.address.GetAddressBytes();
            if (mine.Length != theirs.Length)
                return mine.Length.CompareTo(theirs.Length);
            for (int i = 0; i < mine.Length; i++)
            {
                if (mine[i] != theirs[i])
                    return mine[i].CompareTo(theirs[i]);
            }
            return 0;
        }
    }

    /// <summary>
    /// The addresses of a node.
    /// </summary>
    public sealed class IpAddressList : IFeature, IGetHash, IFeatureMerge, IEnumerable<IpAddress>
    {
        private readonly List<IpAddress> addresses = new List<IpAddress>();

        public IpAddressList()
        {
        }

        public IpAddressList(IEnumerable<IpAddress> addresses)
        {
            foreach (var address in addresses)
            {
                Add(address);
            }
        }

        public int FeatureID => Features.FeatureID.NODE_IP_LIST;

        /// <summary>
        /// False for null or an address already listed.
        /// </summary>
        public bool Add(IpAddress address)
        {
            if (address == null || addresses.Contains(address))
            {
                return false;
            }

            addresses.Add(address);
            return true;
        }

        public bool Merge(INode existingNode, INode duplicate)
        {
            var other = duplicate.GetFeature<IpAddressList>(FeatureID);
            if (other.IsNone)
            {
                return false;
            }

            var mine = existingNode.GetFeature<IpAddressList>(FeatureID);
            var merged = new IpAddressList(mine.HasValue ? mine.Value : Enumerable.Empty<IpAddress>());
            var changed = other.Value.Aggregate(false, (any, ip) => merged.Add(ip) || any);
            existingNode.SetFeature(merged);
            return changed;
        }

        public int GetHash()
        {
            return addresses.Aggregate(0, (hash, ip) => hash + ip.GetHashCode());
        }

        public IEnumerator<IpAddress> GetEnumerator()
        {
            return addresses.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return string.Join(", ", addresses);
        }
    }

    /// <summary>
    /// A hardware address, kept as 12 upper-case hex digits.
    /// </summary>
    public sealed class MacAddress : IEquatable<MacAddress>
    {
        private MacAddress(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }

        /// <summary>
        /// Accepts 12 hex digits with or without ':', '-', '.' or ' ' between them; else null.
        /// </summary>
        public static MacAddress TryCreate(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            var hex = new string(value.Where(c => c != ':' && c != '-' && c != '.' && c != ' ').ToArray()).ToUpperInvariant();
            if (hex.Length != 12 || !hex.All(Uri.IsHexDigit))
            {
                return null;
            }

            return new MacAddress(hex);
        }

        /// <summary>
        /// All zeros, broadcast or a group (multicast) address: such an address names no one device.
        /// </summary>
        public bool IsSpecial()
        {
            var firstOctet = int.Parse(Value.Substring(0, 2), NumberStyles.HexNumber);
            return Value == "000000000000" || Value == "FFFFFFFFFFFF" || (firstOctet & 1) == 1;
        }

        public bool Equals(MacAddress other)
        {
            return other != null && other.Value == Value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MacAddress);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
