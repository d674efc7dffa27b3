/*
 * Supplies the Layer 2 CAM-based link filter in its lowest-ID form under the LowestId name. The
 * node factory passed to Generate is not used.
 */
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Actions.LinkFilters;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.Filters.Generators
{
    public class LowestIdGenerator : IFilterGenerator
    {
        public INewLinksFilter Generate(INodeFactory factory)
        {
            return Layer2CamBasedLinksFilter.CreateByLowestId();
        }

        public string Description { get { return KnownTopologyFilters.LowestId; } }
    }
}
