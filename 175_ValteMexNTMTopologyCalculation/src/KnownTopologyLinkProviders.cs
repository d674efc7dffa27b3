/*
 * Holds the name strings that identify link providers, and each value is spelled exactly like its
 * field. NetworkSegmentProviderGenerator uses NetworkSegmentProvider both as the name given to its
 * provider and as its Description.
 */
namespace ValteMex.NTM.Topology.Calculation
{
    public static class KnownTopologyLinkProviders
    {
        public static readonly string CdpDirectLinkProvider = "CdpDirectLinkProvider";
        public static readonly string SysnameDirectLinkProvider = "SysnameDirectLinkProvider";
        public static readonly string Layer3NextHopLinkProvider = "Layer3NextHopLinkProvider";
        public static readonly string Layer3SubnetLinkProvider = "Layer3SubnetLinkProvider";
        public static readonly string CamLinkProvider = "CamLinkProvider";
        public static readonly string InitProvider = "InitProvider";
        public static readonly string VirtualizationLinkProvider = "VirtualizationLinkProvider";
        public static string NetworkSegmentProvider = "NetworkSegmentProvider";
        public static string NetworkSegmentLinkProvider = "NetworkSegmentLinkProvider";
    }
}
