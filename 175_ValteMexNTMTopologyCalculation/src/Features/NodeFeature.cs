using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.Features
{
    /// <summary>
    /// Ids of the node features that the calculation reads, its own (network segment, virtualization
    /// device) and the framework's.
    /// </summary>
    public static class NodeFeature
    {
        public const int IpAddressList = FeatureID.NODE_IP_LIST;
        public const int VirtualizationDevice = 341;
        public const int NetworkSegment = 342;
    }
}
