/*
 * Supplies the CAM-based link filter from
 * Layer2CamBasedLinksFilter.CreateByRemoveLinksToDuplicateMacAddress, registered under the
 * KnownTopologyFilters name that FiltersFactory reads from Description.
 */
using ValteMex.Orion.Topology.Framework.Actions.LinkFilters;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.Filters.Generators
{
    internal class RemoveLinksToDuplicateMacAddressGenerator : IFilterGenerator
    {
        public INewLinksFilter Generate(INodeFactory factory)
        {
            return Layer2CamBasedLinksFilter.CreateByRemoveLinksToDuplicateMacAddress();
        }

        public string Description
        {
            get { return KnownTopologyFilters.RemoveLinksToDuplicateMacAddress; }
        }
    }
}
