using System.Net;
using System.Text.RegularExpressions;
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

        /// <summary>
        /// True for a DNS host name: dot-separated labels of letters, digits and inner hyphens,
        /// at most 255 characters, not all digits.
        /// </summary>
        public static bool ValidateHostName(string hostName)
        {
            return !string.IsNullOrEmpty(hostName) && hostName.Length <= 255
                && Regex.IsMatch(hostName, @"^(?=.*[A-Za-z])([A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?)(\.[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?)*\.?$");
        }
    }
}
