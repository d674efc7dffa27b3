/*
 * Technology identifiers for topology L2, L3 and VLAN, as string constants.
 */
namespace ValteMex.Topology.Common
{
    public static class TopologyWellKnownTechnology
    {
        public const string TopologyL2 = "Topology.L2";
        public const string TopologyL3 = "Topology.L3";
        public const string TopologyVlan = "Topology.Vlan";
    }
}
