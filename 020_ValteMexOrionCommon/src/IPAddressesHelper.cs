using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ValteMex.Logging;

namespace ValteMex.Orion.Common
{
    public class IPAddressesHelper
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// A null ip throws; an address that cannot be resolved returns null instead of an empty
        /// array.
        /// </summary>
        public virtual IPAddress[] GetAddresses(IPAddress ip)
        {
            if (ip == null)
            {
                throw new ArgumentNullException("ip");
            }

            try
            {
                // Reverse lookup first gives the host name; its forward lookup can return
                // addresses that the reverse entry alone does not list.
                IPHostEntry hostEntry = Dns.GetHostEntry(ip);

                // Union merges both lists and drops duplicates. Lookup failures are logged and
                // give null, not an exception.
                return Dns.GetHostAddresses(hostEntry.HostName).Union(hostEntry.AddressList).ToArray();
            }
            catch (SocketException e)
            {
                log.DebugFormat("Unable to get IP addresses for Node {0}. Exception details: {1}", ip, e);
            }

            return null;
        }

        /// <summary>
        /// Try to get hostname for ip address. If it is not possible then returns the ip address.
        /// </summary>
        /// <param name="ipAddress">The ip address for hostname resolution.</param>
        /// <returns>Hostname or ipaddress if hostname couldn't be resolved.</returns>
        public static string ResolveHostNameOrGetIpAddress(string ipAddress)
        {
            try
            {
                var hostName = Dns.GetHostEntry(ipAddress).HostName;
                if (string.IsNullOrWhiteSpace(hostName))
                {
                    return ipAddress;
                }

                return hostName;
            }
            catch (Exception)
            {
                // Any failure, including a null or malformed input, falls back to the input
                // string.
                return ipAddress;
            }
        }
    }
}
