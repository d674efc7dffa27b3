/*
 * Immutable record of one engine row, with readonly fields set once by the constructor and three
 * server-type flags derived from ServerType and IsFree.
 */
using System;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public sealed class EngineInfo
    {
        public readonly int EngineId;
        public readonly string OsVersion;
        public readonly string ServerName;
        public readonly string ServerType;
        public readonly string IpAddress;
        public readonly int BusinessLayerPort;
        public readonly bool IsFree;

        /// <summary>
        /// isFree defaults to false, so a caller that omits it gets an additional engine rather
        /// than a free poller.
        /// </summary>
        public EngineInfo(int engineId, string serverName, string serverType, string ipAddress, int businessLayerPort, string osVersion, bool isFree = false)
        {
            EngineId = engineId;
            ServerName = serverName;
            ServerType = serverType;
            IpAddress = ipAddress;
            BusinessLayerPort = businessLayerPort;
            IsFree = isFree;
            OsVersion = osVersion;
        }

        /// <summary>
        /// Types compare case-insensitively, and "additional" engines are split by IsFree:
        /// ServerType "ADDITIONAL" with IsFree true is a free poller and not additional, while
        /// IsFree has no effect on primary.
        /// </summary>
        public bool IsPrimaryServerType => string.Equals(ServerType, "primary", StringComparison.InvariantCultureIgnoreCase);
        public bool IsAditionalServerType => !IsFree && string.Equals(ServerType, "additional", StringComparison.InvariantCultureIgnoreCase);
        public bool IsFreePollerServerType => IsFree && string.Equals(ServerType, "additional", StringComparison.InvariantCultureIgnoreCase);
    }
}
