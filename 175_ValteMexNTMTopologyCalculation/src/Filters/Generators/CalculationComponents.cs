using ValteMex.NTM.Topology.Calculation.Links;

namespace ValteMex.NTM.Topology.Calculation.Filters.Generators
{
    /// <summary>
    /// Holds string names of existing filters.
    /// </summary>
    public static class KnownTopologyFilters
    {
        /// <summary>
        /// Name of SharedPortWithDirectLinkGenerator.
        /// </summary>
        public static readonly string SharedPortWithDirectLink = @"SharedPortWithDirectLink";
        /// <summary>
        /// Name of SharedPortWithDirectLinkTransitivelyGenerator.
        /// </summary>
        public static readonly string SharedPortWithDirectLinkTransitively = @"SharedPortWithDirectLinkTransitively";
        /// <summary>
        /// Name of SharedPortWithIndirectLinkGenerator.
        /// </summary>
        public static readonly string SharedPortWithIndirectLink = @"SharedPortWithIndirectLink";
        /// <summary>
        /// Name of RemoveLinksToDuplicateMacAddressGenerator.
        /// </summary>
        public static readonly string RemoveLinksToDuplicateMacAddress = @"RemoveLinksToDuplicateMacAddress";

        



    }


    /// <summary>
    /// Holds string names of existing link providers.
    /// </summary>
    public static class KnownTopologyLinkProviders
    {
        /// <summary>
        /// Name of InitProvider.
        /// </summary>
        public static readonly string InitProvider = @"NodeGeneratorByNodeID";
        /// <summary>
        /// Name of VirtualBridgeLinkProvider.
        /// </summary>
        public static readonly string VirtualBridgeLinkProvider = @"VirtualBridgeLinkProvider";

        /// <summary>
        /// Name of NetworkSegmentLinkProvider.
        /// </summary>
        public static readonly string NetworkSegmentLinkProvider = @"NetworkSegmentLinkProvider";


    }
}
