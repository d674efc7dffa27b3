namespace ValteMex.NTM.Data.Models.Topology
{
    /// <summary>
    /// A bridge forwarding entry: a MAC address seen on a port of a node.
    /// </summary>
    public class Layer2Entry : PollingEntry
    {
        public Layer2Entry(int nodeId, int port, int status, string macAddress, int? vlanId)
        {
            NodeId = nodeId;
            Port = port;
            Status = status;
            MacAddress = macAddress;
            VlanId = vlanId;
        }

        public int NodeId { get; set; }

        public int Port { get; set; }

        public int Status { get; set; }

        public string MacAddress { get; set; }

        public int? VlanId { get; set; }
    }
}
