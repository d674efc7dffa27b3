using System;
using System.Linq;
using System.Net;
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.NTM.Common.Helpers
{
    /// <summary>
    /// Conversions between dotted subnet masks and CIDR prefix lengths.
    /// </summary>
    public static class SubnetHelper
    {
        /// <summary>
        /// True for "address/prefix" with an IPv4 address and a prefix of 0..32; cidr is the trimmed text.
        /// </summary>
        public static bool IsCidrNotation(string text, out string cidr)
        {
            cidr = null;
            var parts = (text ?? string.Empty).Trim().Split('/');
            IPAddress address;
            int prefix;
            if (parts.Length != 2 || !IPAddress.TryParse(parts[0], out address) || !int.TryParse(parts[1], out prefix) || prefix < 0 || prefix > 32)
                return false;
            cidr = parts[0] + "/" + prefix;
            return true;
        }

        /// <summary>
        /// 24 gives "255.255.255.0".
        /// </summary>
        public static string CidrToDecimalMask(int cidr)
        {
            var mask = cidr == 0 ? 0u : uint.MaxValue << (32 - cidr);
            return string.Join(".", new[] { mask >> 24, (mask >> 16) & 255, (mask >> 8) & 255, mask & 255 });
        }

        /// <summary>
        /// "255.255.255.0" gives 24: the number of set bits of the mask.
        /// </summary>
        public static int SubnetToCIDR(this string subnetMask)
        {
            return IPAddress.Parse(subnetMask).GetAddressBytes()
                .Sum(b => Convert.ToString(b, 2).Count(c => c == '1'));
        }

        /// <summary>
        /// The first and last IPv4 address of the subnet (its network and broadcast address).
        /// </summary>
        public static void GetStartEndAddressForSubnet(Subnet subnet, out IPAddress start, out IPAddress end)
        {
            var ip = BitConverter.ToUInt32(Enumerable.Reverse(IPAddress.Parse(subnet.SubnetIP).GetAddressBytes()).ToArray(), 0);
            var mask = BitConverter.ToUInt32(Enumerable.Reverse(IPAddress.Parse(subnet.SubnetMask).GetAddressBytes()).ToArray(), 0);
            start = new IPAddress(Enumerable.Reverse(BitConverter.GetBytes(ip & mask)).ToArray());
            end = new IPAddress(Enumerable.Reverse(BitConverter.GetBytes((ip & mask) | ~mask)).ToArray());
        }
    }
}
