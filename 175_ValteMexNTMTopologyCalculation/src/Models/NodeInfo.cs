/*
 * Pairs a node's IP address string with an optional discovery ID.
 */
namespace ValteMex.NTM.Topology.Calculation.Models
{
    internal class NodeInfo
    {
        public string IpAddress { get; set; }
        public int? DiscoveryId { get; set; }
    }
}
