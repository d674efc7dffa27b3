using System.Net;
using System.Net.Sockets;

namespace ValteMex.Common.Net
{
    /// <summary>
    /// The stored form of IP addresses.
    /// </summary>
    public static class IPAddressHelper
    {
        /// <summary>
        /// IP address text in its canonical form (e.g. "fe80:0::1" gives "fe80::1", "[::1]" gives
        /// "::1"); any other text, such as a host name, is returned as it is.
        /// </summary>
        public static string ToStringIp(this string ipAddress)
        {
            IPAddress address;
            if (string.IsNullOrWhiteSpace(ipAddress) || !IPAddress.TryParse(ipAddress.Trim(), out address))
                return ipAddress;
            return address.ToString();
        }

        /// <summary>"IPv6" for IPv6 address text, otherwise "IPv4".</summary>
        public static string GetIpAddressType(string ipAddress)
        {
            IPAddress address;
            return ipAddress != null && IPAddress.TryParse(ipAddress.Trim(), out address) && address.AddressFamily == AddressFamily.InterNetworkV6 ? "IPv6" : "IPv4";
        }
    }
}
