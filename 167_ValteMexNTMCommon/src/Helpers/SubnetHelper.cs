using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.NTM.Common.Helpers
{
    /// <summary>
    /// Conversions between dotted subnet masks and CIDR prefix lengths, and the addresses that names,
    /// ranges and subnets of a discovery stand for.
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
        /// True for "first-last" with two IPv4 addresses; range is the trimmed "first-last".
        /// </summary>
        public static bool IsIpRange(string text, out string range)
        {
            range = null;
            var parts = (text ?? string.Empty).Trim().Split('-');
            if (parts.Length != 2 || !ValidationHelper.ValidateIPv4(parts[0].Trim()) || !ValidationHelper.ValidateIPv4(parts[1].Trim()))
                return false;
            range = parts[0].Trim() + "-" + parts[1].Trim();
            return true;
        }

        /// <summary>
        /// A subnet that is larger than a class B network (a mask shorter than /16), whose scan
        /// the wizard warns about.
        /// </summary>
        public static bool IsHugeSubnet(Subnet subnet)
        {
            IPAddress mask;
            if (subnet == null || !IPAddress.TryParse(subnet.SubnetMask ?? string.Empty, out mask) || mask.AddressFamily != AddressFamily.InterNetwork)
                return false;
            return (subnet.SubnetMask).SubnetToCIDR() < 16;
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
        /// The first IPv4 address of each name that resolves; a name that does not is left out.
        /// </summary>
        public static IEnumerable<string> GetIPsFromHostNames(IEnumerable<string> hostNames)
        {
            var result = new List<string>();
            foreach (var hostName in hostNames.Where(name => !string.IsNullOrWhiteSpace(name)))
            {
                try
                {
                    var address = Dns.GetHostAddresses(hostName.Trim()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                    if (address != null)
                        result.Add(address.ToString());
                }
                catch (SocketException)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Every address of each range, first and last included.
        /// </summary>
        public static IEnumerable<string> GetAllIPsFromIPRanges(IEnumerable<IPAddressRange> ranges)
        {
            return ranges.SelectMany(range => GetRange(IPAddress.Parse(range.RangeBegin), IPAddress.Parse(range.RangeEnd))).ToList();
        }

        /// <summary>
        /// The host addresses of each subnet (without its network and broadcast address where it has more than two).
        /// </summary>
        public static IEnumerable<string> GetAllIPsFromSubnets(IEnumerable<Subnet> subnets)
        {
            return subnets.SelectMany(subnet => GetSubnet(IPAddress.Parse(subnet.SubnetIP), IPAddress.Parse(subnet.SubnetMask))).ToList();
        }

        /// <summary>
        /// The addresses that lines of text name: one address, a range "first-last" or a subnet "address/prefix".
        /// A line that is none of these is left out.
        /// </summary>
        public static IEnumerable<string> GetAllIPsFromText(string[] lines)
        {
            var result = new List<string>();
            foreach (var line in lines.Select(l => (l ?? string.Empty).Trim()).Where(l => l.Length > 0))
            {
                IPAddress address, last;
                string cidr;
                var range = line.Split('-');
                if (IsCidrNotation(line, out cidr))
                {
                    var parts = cidr.Split('/');
                    result.AddRange(GetSubnet(IPAddress.Parse(parts[0]), IPAddress.Parse(CidrToDecimalMask(int.Parse(parts[1])))));
                }
                else if (range.Length == 2 && IPAddress.TryParse(range[0].Trim(), out address) && IPAddress.TryParse(range[1].Trim(), out last))
                {
                    result.AddRange(GetRange(address, last));
                }
                else if (IPAddress.TryParse(line, out address))
                {
                    result.Add(address.ToString());
                }
            }
            return result;
        }

        private static IEnumerable<string> GetRange(IPAddress first, IPAddress last)
        {
            for (ulong value = ToUInt(first); value <= ToUInt(last); value++)
                yield return FromUInt((uint)value);
        }

        private static IEnumerable<string> GetSubnet(IPAddress subnetIP, IPAddress subnetMask)
        {
            uint mask = ToUInt(subnetMask);
            uint network = ToUInt(subnetIP) & mask;
            uint broadcast = network | ~mask;
            ulong first = broadcast - network < 2 ? network : network + 1;
            ulong last = broadcast - network < 2 ? broadcast : broadcast - 1ul;
            for (ulong value = first; value <= last; value++)
                yield return FromUInt((uint)value);
        }

        private static uint ToUInt(IPAddress address)
        {
            var bytes = address.GetAddressBytes();
            return ((uint)bytes[0] << 24) | ((uint)bytes[1] << 16) | ((uint)bytes[2] << 8) | bytes[3];
        }

        private static string FromUInt(uint value)
        {
            return string.Join(".", new[] { value >> 24, (value >> 16) & 255, (value >> 8) & 255, value & 255 });
        }

        /// <summary>
        /// The first and last IPv4 address of the subnet (its network and broadcast address).
        /// </summary>
        public static void GetStartEndAddressForSubnet(Subnet subnet, out IPAddress start, out IPAddress end)
        {
            uint mask = ToUInt(IPAddress.Parse(subnet.SubnetMask));
            uint network = ToUInt(IPAddress.Parse(subnet.SubnetIP)) & mask;
            start = IPAddress.Parse(FromUInt(network));
            end = IPAddress.Parse(FromUInt(network | ~mask));
        }

        /// <summary>
        /// True when the mask is contiguous and the address is the subnet's own (network) address, so
        /// that the two give one range of addresses.
        /// </summary>
        public static bool ValidateSubnetIPRange(string subnetIP, string subnetMask)
        {
            IPAddress address, maskAddress;
            if (!IPAddress.TryParse(subnetIP, out address) || !IPAddress.TryParse(subnetMask, out maskAddress))
            {
                return false;
            }

            uint mask = ToUInt(maskAddress);
            return (~mask & (~mask + 1)) == 0 && (ToUInt(address) & mask) == ToUInt(address);
        }
    }
}
