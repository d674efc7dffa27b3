/*
 * Holds a record tying a node's local port number to a remote port ID, port description, system
 * name, IP address and interface index, all set by the single constructor and exposed as settable
 * properties.
 */
namespace ValteMex.NTM.Data.Models.Topology
{
    public class LldpEntry: PollingEntry
    {
        /// <summary>
        /// The parameters arrive in a different order from the properties, with remoteIfIndex
        /// third, so callers must follow this signature rather than the property layout.
        /// </summary>
        public LldpEntry(int nodeId, int localPortNumber, int remoteIfIndex, string remotePortId, string remotePortDescription, string remoteSystemName, string remoteIpAddress)
        {
            this.NodeId = nodeId;
            this.LocalPortNumber = localPortNumber;
            this.RemotePortId = remotePortId;
            this.RemotePortDescription = remotePortDescription;
            this.RemoteSystemName = remoteSystemName;
            this.RemoteIfIndex = remoteIfIndex;
            this.RemoteIpAddress = remoteIpAddress;
            this.RemoteIfIndex = remoteIfIndex;
        }

        public int NodeId { get; set; }

        public int LocalPortNumber { get; set; }

        public string RemotePortId { get; set; }

        public string RemotePortDescription { get; set; }

        public string RemoteSystemName { get; set; }

        public string RemoteIpAddress { get; set; }

        public int RemoteIfIndex { get; set; }
    }
}
