namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// One ARP cache row: the IP address a node resolved, to which hardware address, on which interface.
    /// </summary>
    public class ArpCacheInfoEntry
    {
        public string IpAddress { get; set; }

        public int IfIndex { get; set; }

        public string MacAddress { get; set; }
    }
}
