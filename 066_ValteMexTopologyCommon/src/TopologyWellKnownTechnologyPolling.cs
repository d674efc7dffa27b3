/*
 * Each value is the matching TopologyWellKnownTechnology value prefixed with "Core.".
 */
namespace ValteMex.Topology.Common
{
    public static class TopologyWellKnownTechnologyPolling
    {
        public const string TopologyL2 = "Core.Topology.L2";
        public const string TopologyL3 = "Core.Topology.L3";
        public const string TopologyVlan = "Core.Topology.Vlan";
    }
}
