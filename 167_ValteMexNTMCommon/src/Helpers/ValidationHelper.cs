using System.Net;
using System.Net.Sockets;

namespace ValteMex.NTM.Common.Helpers
{
    public static class ValidationHelper
    {
        /// <summary>
        /// True for a dotted-quad IPv4 address.
        /// </summary>
        public static bool ValidateIPv4(string address)
        {
            IPAddress parsed;
            return address != null && address.Split('.').Length == 4
                && IPAddress.TryParse(address, out parsed) && parsed.AddressFamily == AddressFamily.InterNetwork;
        }

        /// <summary>
        /// True for an IPv6 address.
        /// </summary>
        public static bool ValidateIPv6(string address)
        {
            IPAddress parsed;
            return address != null && address.Contains(":")
                && IPAddress.TryParse(address, out parsed) && parsed.AddressFamily == AddressFamily.InterNetworkV6;
        }
    }
}
