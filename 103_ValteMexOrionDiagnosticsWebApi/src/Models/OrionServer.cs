using System.Net;

namespace ValteMex.Orion.Diagnostics.WebApi.Models
{
    /// <summary>
    /// An Orion server as OrionServersRepository reads it. Servers are equal by their ID, so the
    /// per-server proxies and the poller's groups find a server again when it is read anew.
    /// </summary>
    public class OrionServer
    {
        public OrionServer(int serverId, string serverName, OrionServerType serverType, IPAddress ipAddress, bool isAvailable, bool isDoWReady)
        {
            ServerId = serverId;
            ServerName = serverName;
            ServerType = serverType;
            IpAddress = ipAddress?.ToString();
            IsAvailable = isAvailable;
            IsDoWReady = isDoWReady;
        }

        public int ServerId { get; }

        public string ServerName { get; }

        public OrionServerType ServerType { get; }

        public string IpAddress { get; }

        public bool IsAvailable { get; }

        public bool IsDoWReady { get; }

        public override bool Equals(object obj)
        {
            return obj is OrionServer other && other.ServerId == ServerId;
        }

        public override int GetHashCode()
        {
            return ServerId;
        }
    }
}
