/*
 * IPv4 implementation that holds the address as one host-order uint. LowPart is that value and
 * HighPart is always 0. Comparisons are plain unsigned comparisons, made after checking that the
 * other address is also IPv4.
 */
using ValteMex.Netflow.Utils;
using System;

namespace ValteMex.Netflow.Common
{
    class NetflowIPv4Address : INetflowIpAddress
    {
        public NetflowIPv4Address(uint value)
        {
            Value = value;
        }

        public uint Value { get; }

        public IPVersion Version => IPVersion.IPv4;

        public ulong LowPart => Value;

        public ulong HighPart => 0;

        public override string ToString()
        {
            return IPAddressConvertor.IpV4ToString(Value);
        }

        public string ToString(string fmt)
        {
            // The format string is ignored, since IPv4 has a single text form here.
            return IPAddressConvertor.IpV4ToString(Value);
        }

        public override bool Equals(object obj)
        {
            var o = obj as NetflowIPv4Address;

            return o != null && o.Value == Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        private static NetflowIPv4Address Cast(INetflowIpAddress ip)
        {
            // null passes through as null; any other version throws ArgumentException.
            if (ip is NetflowIPv4Address v4Address)
                return v4Address;
            else if (ip == null)
                return null;
            else
                throw new ArgumentException("Invalid ip address version", nameof(ip));
        }

        public bool LessThan(INetflowIpAddress ip)
        {
            var o = Cast(ip);

            return o != null && Value < o.Value;
        }

        public bool LessThanEqual(INetflowIpAddress ip)
        {
            var o = Cast(ip);

            return o != null && Value <= o.Value;
        }

        public bool GreaterThan(INetflowIpAddress ip)
        {
            var o = Cast(ip);

            return o != null && Value > o.Value;
        }

        public bool GreaterThanEqual(INetflowIpAddress ip)
        {
            var o = Cast(ip);

            return o != null && Value >= o.Value;
        }
    }
}
