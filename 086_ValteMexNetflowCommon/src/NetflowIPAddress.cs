/*
 * Version-independent IP address that wraps an IPv4, IPv6 or empty implementation and forwards
 * formatting, equality and ordering to it. Addresses are stored as host-order integers: one uint
 * for IPv4, or a high and a low ulong for IPv6. The constructors convert from IPAddress bytes, and
 * ToIPAddress reverses the same steps. The comparison operators treat null as neither greater nor
 * smaller, while ==, >= and <= count two nulls as equal. Parsing comes as a lenient TryParse and a
 * TryParseValidate that also requires a pattern match; both return Empty on failure.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ValteMex.Netflow.Utils;

namespace ValteMex.Netflow.Common
{
    public class NetflowIPAddress : IComparable<NetflowIPAddress>
    {
        /// <summary>
        /// Single shared instance. Only it uses the private constructor, so it is the only holder
        /// of an empty implementation.
        /// </summary>
        public static NetflowIPAddress Empty { get; } = new NetflowIPAddress();
        private readonly INetflowIpAddress ip;

        private NetflowIPAddress()
        {
            ip = new NetflowEmptyAddress();
        }

        public NetflowIPAddress(uint ipV4Address)
        {
            ip = new NetflowIPv4Address(ipV4Address);
        }

        public NetflowIPAddress(ulong ipV6HighPart, ulong ipV6LowPart)
        {
            ip = new NetflowIPv6Address(ipV6HighPart, ipV6LowPart);
        }

        public NetflowIPAddress(IPAddress ipAddress)
        {
            // GetAddressBytes returns network order, most significant byte first.
            var bytes = ipAddress.GetAddressBytes();
            
            if (BitConverter.IsLittleEndian)
                bytes = Enumerable.Reverse(bytes).ToArray();

            switch (ipAddress.AddressFamily)
            {
                case AddressFamily.InterNetwork:
                    ip = new NetflowIPv4Address(BitConverter.ToUInt32(bytes, 0));
                    break;
                case AddressFamily.InterNetworkV6:
                    // After the 16 bytes are reversed, bytes 8–15 hold the first half of the
                    // address. They therefore form the high part, and bytes 0–7 form the low part.
                    ip = new NetflowIPv6Address(BitConverter.ToUInt64(bytes, 8),
                        BitConverter.ToUInt64(bytes, 0));
                    break;
                default:
                    // Families other than IPv4 and IPv6 are rejected.
                    throw new ArgumentException($"Unsupported protocol {ipAddress.AddressFamily}");
            }
        }

        /// <summary>
        /// IPAddress.Parse throws FormatException on a string it cannot read.
        /// </summary>
        public NetflowIPAddress(string ipString) : this(IPAddress.Parse(ipString)) { }

        public IPVersion Version => ip.Version;

        public ulong HighPart => ip.HighPart;

        public ulong LowPart => ip.LowPart;

        /// <summary>
        /// These give the same values as LowPart and HighPart; for IPv4 the high part is 0.
        /// </summary>
        public ulong IPv6Low => ip.LowPart;

        public ulong IPv6High => ip.HighPart;

        /// <summary>
        /// Valid only for IPv4; for IPv6 or Empty, the cast throws InvalidCastException.
        /// </summary>
        public uint IPv4 => ((NetflowIPv4Address)ip).Value;

        public override string ToString()
        {
            return ip.ToString();
        }

        public string ToString(string fmt)
        {
            return ip.ToString(fmt);
        }

        public IPAddress ToIPAddress()
        {
            byte[] bytes;
            if (Version == IPVersion.IPv4)
            {
                bytes = BitConverter.GetBytes(IPv4);
            }
            else
            {
                var high = BitConverter.GetBytes(IPv6High);
                // The low part's bytes come first so that, after the reversal below, the high part
                // leads as network order requires.
                bytes = BitConverter.GetBytes(IPv6Low).Concat(high).ToArray();
            }

            // Undoes the constructor's reversal, giving 4 bytes for IPv4 or 16 for IPv6 in network
            // order.
            if (BitConverter.IsLittleEndian)
                bytes = Enumerable.Reverse(bytes).ToArray();

            return new IPAddress(bytes);
        }

        public static bool operator >(NetflowIPAddress a, NetflowIPAddress b)
        {
            // Comparing with null gives false in both directions.
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;

            return a.ip.GreaterThan(b.ip);
        }
        public static bool operator >=(NetflowIPAddress a, NetflowIPAddress b)
        {
            // Equality is checked first, so two nulls or two equal addresses give true before the
            // null check.
            if (a == b)
                return true;

            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;

            // Comparing IPv4 with IPv6 throws ArgumentException from the implementation's version
            // check.
            return a.ip.GreaterThanEqual(b.ip);
        }
        public static bool operator <=(NetflowIPAddress a, NetflowIPAddress b)
        {
            if (a == b)
                return true;

            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;

            return a.ip.LessThanEqual(b.ip);
        }
        public static bool operator <(NetflowIPAddress a, NetflowIPAddress b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;

            return a.ip.LessThan(b.ip);
        }

        public static bool operator ==(NetflowIPAddress a, NetflowIPAddress b)
        {
            // Static object.Equals handles nulls before calling the Equals override below: both
            // null gives true, and one null gives false.
            return Equals(a, b);
        }

        public static bool operator !=(NetflowIPAddress a, NetflowIPAddress b)
        {
            return !Equals(a, b);
        }

        public int CompareTo(NetflowIPAddress other)
        {
            // null sorts before any address.
            if (other == null)
                return 1;

            // Uses the operators, so mixed IPv4/IPv6 comparisons throw here too.
            if (this < other)
                return -1;

            if (this > other)
                return 1;

            return 0;
        }

        public override bool Equals(Object obj)
        {
            var other = obj as NetflowIPAddress;

            // Delegates to the wrapped implementation, so an IPv4 address never equals an IPv6
            // one.
            return other != null && ip.Equals(other.ip);
        }

        public override int GetHashCode()
        {
            return ip.GetHashCode();
        }

        public static bool TryParse(string ipString, out NetflowIPAddress ipAddress)
        {
            // Only IPv4 and IPv6 results are accepted; a null string simply fails.
            var parsed = IPAddress.TryParse(ipString, out var result) &&
                         (result.AddressFamily == AddressFamily.InterNetwork ||
                          result.AddressFamily == AddressFamily.InterNetworkV6);
            if (parsed)
                ipAddress = new NetflowIPAddress(result);
            else
                ipAddress = Empty;

            return parsed;
        }

        public static bool TryParseValidate(string ipString, out NetflowIPAddress ipAddress)
        {
            var parsed = false;
            var address = IPAddress.None;

            if (ipString != null && (IPAddressConvertor.IPRegex.IsMatch(ipString) || IPAddressConvertor.IPv6Regex.IsMatch(ipString)))
            {
                parsed = IPAddress.TryParse(ipString, out address) &&
                         (address.AddressFamily == AddressFamily.InterNetwork ||
                          address.AddressFamily == AddressFamily.InterNetworkV6);
            }

            if (parsed)
                ipAddress = new NetflowIPAddress(address);
            else
                ipAddress = Empty;

            return parsed;
        }

        /// <summary>
        /// Implementation behind Empty, with version None and both parts 0.
        /// </summary>
        private class NetflowEmptyAddress : INetflowIpAddress
        {
            public IPVersion Version => IPVersion.None;

            public ulong LowPart => 0;

            public ulong HighPart => 0;

            public bool GreaterThan(INetflowIpAddress ip)
            {
                throw new NotImplementedException();
            }

            public bool GreaterThanEqual(INetflowIpAddress ip)
            {
                throw new NotImplementedException();
            }

            public bool LessThan(INetflowIpAddress ip)
            {
                throw new NotImplementedException();
            }

            public bool LessThanEqual(INetflowIpAddress ip)
            {
                throw new NotImplementedException();
            }

            public string ToString(string fmt)
            {
                return "Empty IpAddress";
            }
        }
    }
}
