/*
 * Holds a record of a node, an interface index, an address type and a remote device's address, ID
 * and port as settable properties, filled through one of two constructors that share their
 * assignments.
 */
namespace ValteMex.NTM.Data.Models.Topology
{
    public class CdpEntry: PollingEntry
    {
        /// <summary>
        /// Sets every property except CacheVersion, which stays null when only this constructor is
        /// used.
        /// </summary>
        public CdpEntry(int nodeId, int ifIndex, int cacheAddressType, string ipAddress, string deviceId, string devicePort)
        {
            this.NodeId = nodeId;
            this.IfIndex = ifIndex;
            this.CacheAddressType = cacheAddressType;
            this.IpAddress = ipAddress;
            this.DeviceId = deviceId;
            this.DevicePort = devicePort;
        }

        /// <summary>
        /// Chains to the six-argument constructor so the shared fields are assigned in one place,
        /// then adds CacheVersion.
        /// </summary>
        public CdpEntry(int nodeId, int ifIndex, int cacheAddressType, string ipAddress, string deviceId, string devicePort, string cacheVersion)
            : this(nodeId, ifIndex, cacheAddressType, ipAddress, deviceId, devicePort)
        {
            this.CacheVersion = cacheVersion;
        }

        public int NodeId { get; set; }

        public int IfIndex { get; set; }

        public int CacheAddressType { get; set; }

        public string IpAddress { get; set; }

        public string DeviceId { get; set; }

        public string DevicePort { get; set; }

        public string CacheVersion { get; set; }
    }
}
