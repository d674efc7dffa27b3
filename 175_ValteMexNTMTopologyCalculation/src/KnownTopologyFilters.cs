/*
 * Names the link filter keys that the filter generators report as their Description. Each value
 * spells its own field name.
 */
namespace ValteMex.NTM.Topology.Calculation
{
    /// <summary>
    /// The fields are static readonly rather than const, so they are read at run time and cannot be
    /// used as case labels or attribute arguments; comparing against them needs ordinary string
    /// equality.
    /// </summary>
    public static class KnownTopologyFilters
    {
        public static readonly string SharedPortWithDirectLink = "SharedPortWithDirectLink";
        public static readonly string SharedPortWithDirectLinkTransitively = "SharedPortWithDirectLinkTransitively";
        public static readonly string SharedPortWithIndirectLink = "SharedPortWithIndirectLink";
        public static readonly string RemoveByTransitiveConnection = "RemoveByTransitiveConnection";
        public static readonly string FoundPathViaDirectLinks = "FoundPathViaDirectLinks";
        public static readonly string RemoveOverlappingLinks = "RemoveOverlappingLinks";
        public static readonly string RemoveLinksToDuplicateMacAddress = "RemoveLinksToDuplicateMacAddress";
        public static readonly string RemoveLinksToBridge = "RemoveLinksToBridge";
        public static readonly string LinksToVirtualNode = "LinksToVirtualNode";
        /// <summary>
        /// Reported by LinksToDirectlyConnectedNodeGenerator.
        /// </summary>
        public static readonly string LinksToDirectlyConnectedNode = "LinksToDirectlyConnectedNode";
        public static readonly string RemoveSegmentLinksWhenOtherPresent = "RemoveSegmentLinksWhenOtherPresent";
        /// <summary>
        /// Reported by NetworkSegmentSingleLinkToSegmentFilterGenerator.
        /// </summary>
        public static readonly string SingleLinkToSegment = "SingleLinkToSegment";
        public static readonly string LowestId = "LowestId";
    }
}
