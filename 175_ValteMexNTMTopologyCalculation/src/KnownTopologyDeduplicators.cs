namespace ValteMex.NTM.Topology.Calculation
{
    /// <summary>
    /// The names by which the calculation configuration selects duplicate detectors.
    /// </summary>
    public static class KnownTopologyDeduplicators
    {
        public static readonly string IpAddressDuplicateDetector = "IpAddressDuplicateDetector";
        public static readonly string IpAddressNodeIdDuplicateDetector = "IpAddressNodeIdDuplicateDetector";
        public static readonly string NetworkSegmentDeduplicator = "NetworkSegmentDeduplicator";
        public static readonly string StpBridgeIdDuplicateDetector = "StpBridgeIdDuplicateDetector";
        public static readonly string SysnameDuplicateDetector = "SysnameDuplicateDetector";
    }

    /// <summary>
    /// The names by which the calculation configuration selects link mappers.
    /// </summary>
    public static class KnownTopologyLinkMappers
    {
        public static readonly string Layer2MapperIpToIp = "Layer2MapperIpToIp";
    }
}
