using System.Net;

namespace ValteMex.Common.Net
{
    /// <summary>
    /// Tells IP address text from host names.
    /// </summary>
    public static class HostHelper
    {
        /// <summary>True for IPv4 or IPv6 address text; false for host names, empty text or null.</summary>
        public static bool IsIpAddress(string hostOrIp)
        {
            IPAddress address;
            return !string.IsNullOrWhiteSpace(hostOrIp) && IPAddress.TryParse(hostOrIp.Trim(), out address);
        }
    }
}
