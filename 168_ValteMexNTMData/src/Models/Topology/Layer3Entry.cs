namespace ValteMex.NTM.Data.Models.Topology
{
    /// <summary>
    /// An ARP cache entry of a node: an IP address and its MAC address on an interface.
    /// </summary>
    public class Layer3Entry : PollingEntry
    {
        public Layer3Entry(int nodeId, int interfaceIndex, string ipAddress, string macAddress, int type)
        {
            NodeId = nodeId;
            InterfaceIndex = interfaceIndex;
            IpAddress = ipAddress;
            MacAddress = macAddress;
            Type = type;
        }

        public int NodeId { get; set; }

        public int InterfaceIndex { get; set; }

        public string IpAddress { get; set; }

        public string MacAddress { get; set; }

        public int Type { get; set; }
    }
}
