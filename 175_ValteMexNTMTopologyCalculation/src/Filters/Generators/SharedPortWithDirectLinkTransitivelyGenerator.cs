/*
 * Supplies a new CAM-based link filter from
 * Layer2CamBasedLinksFilter.CreateBySharedPortWithDirectLinkTransitively on each call, registered
 * under the KnownTopologyFilters name that FiltersFactory reads from Description.
 */
using ValteMex.Orion.Topology.Framework.Actions.LinkFilters;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.Filters.Generators
{
    internal class SharedPortWithDirectLinkTransitivelyGenerator : IFilterGenerator
    {
        public INewLinksFilter Generate(INodeFactory factory)
        {
            return Layer2CamBasedLinksFilter.CreateBySharedPortWithDirectLinkTransitively();
        }

        public string Description
        {
            get { return KnownTopologyFilters.SharedPortWithDirectLinkTransitively; }
        }
    }
}
