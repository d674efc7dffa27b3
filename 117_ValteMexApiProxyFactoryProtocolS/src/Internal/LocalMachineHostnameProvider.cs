/*
 * Resolves the local machine's DNS host entry and returns its host name; this may block on name
 * resolution.
 */
using System.Net;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf.Internal
{
    internal static class LocalMachineHostnameProvider
    {
        public static string GetFqdnComputerName()
        {
            return Dns.GetHostEntry(string.Empty).HostName;
        }
    }
}
