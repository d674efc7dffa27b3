using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace ValteMex.Common.Net
{
    /// <summary>
    /// DNS lookups whose host entry keeps only the IPv4 addresses.
    /// </summary>
    public static class DnsHelper
    {
        public static IAsyncResult BeginGetIPv4HostEntry(IPAddress ip, AsyncCallback callback, object state)
        {
            return Dns.BeginGetHostEntry(ip, callback, state);
        }

        public static IAsyncResult BeginGetIPv4HostEntry(string hostNameOrAddress, AsyncCallback callback, object state)
        {
            return Dns.BeginGetHostEntry(hostNameOrAddress, callback, state);
        }

        public static IPHostEntry EndGetIPv4HostEntry(IAsyncResult asyncResult)
        {
            IPHostEntry entry = Dns.EndGetHostEntry(asyncResult);
            entry.AddressList = entry.AddressList.Where(a => a.AddressFamily == AddressFamily.InterNetwork).ToArray();
            return entry;
        }
    }
}
