/*
 * Holds two generators for network segment link filters, one built by CreateSingleLinkToSegment
 * and one by CreateRemoveSegmentLinksWhenOtherPresent. Each Generate call returns a new
 * NetworkSegmentFilter, and each Description reports the matching KnownTopologyFilters key.
 */
using ValteMex.Orion.Topology.Framework.Engine;
namespace ValteMex.NTM.Topology.Calculation.Filters.Generators
{
    internal class NetworkSegmentSingleLinkToSegmentFilterGenerator : IFilterGenerator
    {
        public INewLinksFilter Generate(INodeFactory factory)
        {
            return NetworkSegmentFilter.CreateSingleLinkToSegment();
        }

        public string Description => KnownTopologyFilters.SingleLinkToSegment;
    }

    internal class NetworkSegmentLinksWhenOtherPresentFilterGenerator : IFilterGenerator
    {
        public INewLinksFilter Generate(INodeFactory factory)
        {
            return NetworkSegmentFilter.CreateRemoveSegmentLinksWhenOtherPresent();
        }

        public string Description => KnownTopologyFilters.RemoveSegmentLinksWhenOtherPresent;
    }
}
