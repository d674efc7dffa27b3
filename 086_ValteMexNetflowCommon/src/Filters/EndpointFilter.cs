/*
 * Parses endpoint filter items with the prefix "E:" into Endpoint objects that describe a single
 * IP address, an address range or a host name. GetEndpoint tries, in order, a plain address, CIDR
 * notation and a "from-to" range, then falls back to the host-name pattern. Each kind records an
 * encoded FilterId and a display FilterName, and ranges also record their first and last address
 * as text. GetFilterItem routes every raw id through GetEndpoint, and GetFinalFilterId hands back
 * the encoded FilterId instead of the id as typed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using ValteMex.Netflow.Contracts;
using ValteMex.Netflow.Strings;
using ValteMex.Internationalization.Exceptions;

namespace ValteMex.Netflow.Common.Filters
{
    public class EndpointFilter : NetflowFilterWithNameAndIdsBase<EndpointFilter.Endpoint>
    {
        private static readonly string endpointFilterRegexPattern = "^(.)*$";
        private static readonly Regex hostnameRegex = new Regex("^(.)*$", RegexOptions.Compiled);

        public EndpointFilter(string newFilterID, IFiltersNameProvider filtersNameProvider) : base(newFilterID, filtersNameProvider) { }

        public override bool IsViewDefinition => true;

        public override string Prefix => "E:";

        protected override string RegexPatternForOneFilterItem => endpointFilterRegexPattern;

        public virtual IEnumerable<Endpoint> Endpoints => FilterItems;

        /// <summary>
        /// Accepts every form that FilterUtils.TryCreateIPAddressFromFilter understands, including
        /// the encoded "high#low" form, not only dotted text.
        /// </summary>
        private static bool TryParseIp(string filter, out NetflowIPAddress ip)
        {
            return FilterUtils.TryCreateIPAddressFromFilter(filter, out ip);
        }

        /// <summary>
        /// Succeeds only when there are exactly two '-'-separated parts that both parse and share
        /// an IP version. On failure both outputs are reset to Empty, so callers never see a
        /// half-parsed pair.
        /// </summary>
        private static bool TryParseIpRange(string filter, out NetflowIPAddress ip1, out NetflowIPAddress ip2)
        {
            var ips = filter.Split('-').Select(n => n.Trim()).ToArray();
            if (ips.Length != 2
                || !TryParseIp(ips[0], out ip1)
                || !TryParseIp(ips[1], out ip2)
                || ip1.Version != ip2.Version)
            {
                ip1 = NetflowIPAddress.Empty;
                ip2 = NetflowIPAddress.Empty;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Requires "address/bits" with 1 to 32 bits for IPv4 or 1 to 128 for IPv6. "/0", a
        /// negative count or a too-wide mask returns false with Empty and zero.
        /// </summary>
        private static bool TryParseCidr(string filter, out NetflowIPAddress ip, out int bits)
        {
            var ipAndBits = filter.Split('/').Select(n => n.Trim()).ToArray();
            if (ipAndBits.Length == 2
                && TryParseIp(ipAndBits[0], out ip)
                && int.TryParse(ipAndBits[1], out bits)
                && bits > 0)
            {
                if ((ip.Version == IPVersion.IPv4 && bits <= 32)
                    || (ip.Version == IPVersion.IPv6 && bits <= 128))
                {
                    return true;
                }
            }
            ip = NetflowIPAddress.Empty;
            bits = 0;
            return false;
        }

        public static EndpointFilter.Endpoint GetEndpoint(string filterItemString, IFiltersNameProvider filtersNameProvider)
        {
            var endpoint = new Endpoint();
            NetflowIPAddress ip;
            // A plain address is tried before CIDR and range, and the host-name pattern is reached
            // only after all three fail.
            if (TryParseIp(filterItemString, out ip))
            {
                endpoint.EndpointType = EndpointType.IpAddress;
                endpoint.FilterId = FilterUtils.CreateIPAddressFilter(ip);
                endpoint.FilterName = ip.ToString();
                return endpoint;
            }
            else
            {
                NetflowIPAddress startingIP;
                int cidrMask;
                if (TryParseCidr(filterItemString, out startingIP, out cidrMask))
                {
                    var ipAdds = GetTwoIpAddressesFromCidr(startingIP.ToIPAddress(), cidrMask);
                    endpoint.EndpointType = EndpointType.Range;
                    endpoint.RangeFrom = ipAdds[0].ToString();
                    endpoint.RangeTo = ipAdds[1].ToString();
                    endpoint.FilterId = string.Format("{0}/{1}", FilterUtils.CreateIPAddressFilter(startingIP), cidrMask);
                    endpoint.FilterName = string.Format("{0}/{1}", startingIP, cidrMask);
                    return endpoint;
                }
                else
                {
                    NetflowIPAddress ip1, ip2;
                    if (TryParseIpRange(filterItemString, out ip1, out ip2))
                    {
                        endpoint.EndpointType = EndpointType.Range;
                        if (ip1 > ip2)
                        {
                            var tmp = ip1;
                            ip1 = ip2;
                            ip2 = tmp;
                        }
                        endpoint.RangeFrom = ip1.ToString();
                        endpoint.RangeTo = ip2.ToString();
                        endpoint.FilterId = FilterUtils.CreateIPAddressFilter(ip1) + @"-" + FilterUtils.CreateIPAddressFilter(ip2);
                        endpoint.FilterName = string.Format("{0}-{1}", ip1, ip2);
                        return endpoint;
                    }
                }
            }

            if (hostnameRegex.Match(filterItemString).Success)
            {
                endpoint.EndpointType = EndpointType.HostName;
                endpoint.FilterId = filterItemString;
                endpoint.FilterName = filterItemString;
                return endpoint;
            }
            throw new LocalizedExceptionBase(() => Resources.NTAWEBCODE_OSC_109);
        }

        /// <summary>
        /// The first address keeps only the network bits (address AND mask), and the last sets
        /// every host bit (address OR inverted mask). The byte count follows the address, so IPv4
        /// and IPv6 take the same path.
        /// </summary>
        private static IPAddress[] GetTwoIpAddressesFromCidr(IPAddress ipAddress, int bits)
        {
            var ipBytes = ipAddress.GetAddressBytes();
            var startingIpBytes = new byte[ipBytes.Length];
            var endingIpBytes = new byte[ipBytes.Length];
            var maskBytes = GetMaskBytes(bits, ipBytes.Length);
            for (int i = 0; i < ipBytes.Length; ++i)
            {
                startingIpBytes[i] = (byte)(ipBytes[i] & maskBytes[i]);
                endingIpBytes[i] = (byte)(ipBytes[i] | (~maskBytes[i]));
            }
            return new[] { 
                new IPAddress(startingIpBytes),
                new IPAddress(endingIpBytes)
            };
        }

        /// <summary>
        /// Each byte takes the bits left after the earlier bytes. For 20 bits and 4 bytes the
        /// remainders are 20, 12, 4 and -4, giving 0xFF, 0xFF, 0xF0 and 0x00. The shift 0xFF
        /// &lt;&lt; 4 yields 0xFF0, and the byte cast keeps 0xF0.
        /// </summary>
        private static byte[] GetMaskBytes(int bits, int length)
        {
            var maskBytes = new byte[length];
            for (int i = 0; i < length; ++i)
            {
                int remaining = bits - i * 8;
                maskBytes[i] = remaining >= 8 ? (byte)0xFF : remaining <= 0 ? (byte)0 : (byte)(0xFF << (8 - remaining));
            }
            return maskBytes;
        }

        protected override void GetFilterTitleSingleAndPlural(out string singleTitle, out string pluralTitle)
        {
            singleTitle = Resources.NTALIBCODE_VB1_37;
            pluralTitle = Resources.NTALIBCODE_VB1_38;
        }

        protected override string GetFilterItemName(Endpoint filterItem)
        {
            return filterItem.FilterName;
        }

        protected override Endpoint GetFilterItem(string filterId)
        {
            return GetEndpoint(filterId, FiltersNameProvider);
        }

        /// <summary>
        /// Returns the encoding built by GetEndpoint, so a reversed range is reported in ascending
        /// encoded form rather than as typed.
        /// </summary>
        protected override string GetFinalFilterId(Endpoint item, string originalFilterId)
        {
            return item.FilterId;
        }

        public override bool IsBidirectional => true;

        /// <summary>
        /// Describes one parsed endpoint. RangeFrom and RangeTo are set only for the Range kind,
        /// and FilterId holds the encoded form built in GetEndpoint.
        /// </summary>
        public sealed class Endpoint : IEquatable<Endpoint>
        {
            public EndpointType EndpointType { get; set; }

            public string FilterId { get; set; }

            public string RangeFrom { get; set; }
            public string RangeTo { get; set; }

            public string FilterName { get; set; }

            /// <summary>
            /// Two endpoints are equal when their FilterId and EndpointType match; FilterName and
            /// the range bounds are not compared. A null other throws.
            /// </summary>
            public bool Equals(Endpoint other)
            {
                return other.FilterId.Equals(FilterId) && other.EndpointType.Equals(EndpointType);
            }

            public override string ToString()
            {
                return FilterId;
            }

            /// <summary>
            /// Decodes FilterId back to address text. This works only for the IpAddress kind, whose
            /// FilterId is a single encoded address.
            /// </summary>
            public string GetIpAddress()
            {
                if (EndpointType != EndpointType.IpAddress)
                {
                    throw new InvalidOperationException("IPAddress not available");
                }
                return FilterUtils.CreateIPAddressFromFilter(FilterId).ToString();
            }
        }

        public enum EndpointType
        {
            IpAddress = 0,
            HostName = 1,
            Range = 2
        }
    }    
}
