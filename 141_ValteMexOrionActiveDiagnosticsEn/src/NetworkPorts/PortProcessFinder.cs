/*
 * Maps a local TCP or UDP port to the names of the processes that own matching connections. It
 * reads the connection tables from TcpPortReader and UdpPortReader and resolves each process id
 * through Process.GetProcessById.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ValteMex.Orion.ActiveDiagnostics.Core.NetworkPorts
{
    internal static class PortProcessFinder
    {
        public static IEnumerable<string> GetTcpPortProcessNames(int port)
        {
            return from r in TcpPortReader.GetAllTcpConnections()
                where r.LocalPort == port
                select GetProcessName(r.ProcessId);
        }

        public static IEnumerable<string> GetUdpPortProcessNames(int port)
        {
            return from r in UdpPortReader.GetAllUdpConnections()
                where r.LocalPort == port
                select GetProcessName(r.ProcessId);
        }
        
        private static string GetProcessName(int processId)
        {
            // The queries are lazy, so this lookup happens when the caller enumerates them.
            // GetProcessById throws if the process has already exited.
            var p = Process.GetProcessById(processId);
            return p.ProcessName;
        }
    }
}
