/*
 * Names the calculation result processors as string constants. CalculationNodesProcessor reports
 * its constant as ProcessorName. The values are plain strings, so their exact spelling is what any
 * comparison sees.
 */
namespace ValteMex.NTM.Topology.Calculation
{
    public static class KnownCalculationResultProcessors
    {
        public static readonly string CalculationNodesProcessor = "CalculationNodesProcessor";
        public static readonly string NetworkSegmentProcessor = "NetworkSegmentProcessor";
        public static readonly string VirtualizationRolesProcessor = "VirtualizationRolesProcessor";
        public static readonly string L2LinksProcessor = "L2LinksProcessor";
        public static readonly string L3LinksProcessor = "L3LinksProcessor";
        public static readonly string VmLinksProcessor = "VmLinksProcessor";
        public static readonly string NetworkSegmentLinksProcessor = "NetworkSegmentLinksProcessor";
        public static readonly string MissingBridgeLinksProcessor = "MissingBridgeLinksProcessor";
        public static readonly string EtherhannelLinksProcessor = "EtherhannelLinksProcessor";
    }
}
