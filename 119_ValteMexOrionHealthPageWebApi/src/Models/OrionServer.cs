/*
 * Serializable description of a server whose equality and hash use only ServerId, ServerName
 * without regard to case, and ServerType. Instances that differ only in address, standby flag or
 * description count as equal and share a dictionary key, as in the proxy cache.
 */
using System;
using System.Net;
using System.Runtime.Serialization;

namespace ValteMex.Orion.HealthPage.WebApi.Models
{
    [Serializable, DataContract]
    public sealed class OrionServer : IEquatable<OrionServer>
    {
        [DataMember] public readonly int ServerId;
        [DataMember] public readonly string ServerName;
        [DataMember] public readonly OrionServerType ServerType;
        /// <summary>
        /// Not serialized, so the address does not appear in data contract output.
        /// </summary>
        [IgnoreDataMember] public readonly IPAddress IpAddress;
        [DataMember] public readonly bool IsStandby;

        [DataMember] public string Description;

        public OrionServer(int serverId, string serverName, OrionServerType serverType, IPAddress ipAddress,
            bool isStandby)
        {
            ServerId = serverId;
            ServerName = serverName;
            ServerType = serverType;
            IpAddress = ipAddress;
            IsStandby = isStandby;
        }

        public bool Equals(OrionServer other)
        {
            if (other == null)
                return false;
            return ServerId == other.ServerId &&
                   string.Equals(ServerName, other.ServerName, StringComparison.OrdinalIgnoreCase) &&
                   ServerType == other.ServerType;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as OrionServer);
        }

        /// <summary>
        /// The name is hashed with the same case-insensitive comparison that Equals uses, so equal
        /// servers hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return ServerId ^ ServerType.GetHashCode() ^
                   (ServerName != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(ServerName) : 0);
        }
    }
}
