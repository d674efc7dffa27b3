using System.Net;
using System.Net.Sockets;

namespace Shared
{
    /// <summary>
    /// A TCP port on 127.0.0.1 that no one listens on now: test assemblies run on one machine, so no test
    /// takes a fixed port.
    /// </summary>
    internal static class FreePort
    {
        public static int OnLoopback()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
