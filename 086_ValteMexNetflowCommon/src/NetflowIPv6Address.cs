/*
 * IPv6 implementation that holds the address as two host-order ulongs, with the first eight bytes
 * in HighPart and the last eight in LowPart. Ordering compares HighPart first and LowPart only on
 * a tie, which matches the numeric order of the 128-bit value. Comparisons return false for null
 * and throw ArgumentException for an IPv4 operand.
 */
using System;
using ValteMex.Netflow.Utils;

namespace ValteMex.Netflow.Common
{
    class NetflowIPv6Address : INetflowIpAddress
    {
        public NetflowIPv6Address(ulong highPart, ulong lowPart)
        {
            HighPart = highPart;
            LowPart = lowPart;
        }

        public ulong HighPart { get; }

        public ulong LowPart { get; }

        public IPVersion Version => IPVersion.IPv6;

        public override string ToString()
        {
            // The default text form is the abbreviated one.
            return ToString("a");
        }

        public string ToString(string fmt)
        {
            // Only "A" selects the full form; "a", null and any other value give the abbreviated
            // form.
            switch (fmt)
            {
                case "A":
                    return IPAddressConvertor.IpV6ToStringNotAbbreviated(HighPart, LowPart);
                case "a":
                default:
                    return IPAddressConvertor.IpV6ToString(HighPart, LowPart);
            }
         }

        public override bool Equals(object obj)
        {
            var o = obj as NetflowIPv6Address;

            return o != null && LowPart == o.LowPart && HighPart == o.HighPart;
        }

        public override int GetHashCode()
        {
            // http://en.wikipedia.org/wiki/Fowler%E2%80%93Noll%E2%80%93Vo_hash_function
            const uint fnv_prime = 16777619;
            // unchecked lets the multiplications wrap modulo 2^32 instead of throwing when
            // overflow checking is on.
            unchecked
            {
                uint hash = 2166136261;
                // Each step multiplies and then XORs in the next hash, so Version, HighPart and
                // LowPart all affect the result, and their order matters.
                hash = (hash * fnv_prime) ^ (uint)Version.GetHashCode();
                hash = (hash * fnv_prime) ^ (uint)HighPart.GetHashCode();
                hash = (hash * fnv_prime) ^ (uint)LowPart.GetHashCode();

                return (int)hash;
            }
        }

        private static NetflowIPv6Address Cast(INetflowIpAddress ip)
        {
            if (ip is NetflowIPv6Address v6Address)
                return v6Address;
            else
                throw new ArgumentException("Invalid ip address version", nameof(ip));
        }

        public bool LessThan(INetflowIpAddress ip)
        {
            // A null operand compares as false before the version cast.
            if (ip == null)
                return false;

            var o = Cast(ip);

            // The high part decides first. For example, high 1 with low 0 is greater than high 0
            // with low ulong.MaxValue.
            return (HighPart < o.HighPart)
                   || (HighPart == o.HighPart && LowPart < o.LowPart);
        }

        public bool LessThanEqual(INetflowIpAddress ip)
        {
            if (ip == null)
                return false;

            var o = Cast(ip);

            return (HighPart < o.HighPart)
                   || (HighPart == o.HighPart && LowPart <= o.LowPart);
        }

        public bool GreaterThan(INetflowIpAddress ip)
        {
            if (ip == null)
                return false;

            var o = Cast(ip);

            return (HighPart > o.HighPart)
                   || (HighPart == o.HighPart && LowPart > o.LowPart);
        }

        public bool GreaterThanEqual(INetflowIpAddress ip)
        {
            if (ip == null)
                return false;

            var o = Cast(ip);

            return (HighPart > o.HighPart)
                   || (HighPart == o.HighPart && LowPart >= o.LowPart);
        }
    }
}
