/*
 * Supplies the framework's Layer 2 CAM-based link filter in its found-path-via-direct-links form,
 * registered under the FoundPathViaDirectLinks name. The node factory is ignored.
 */
using ValteMex.Orion.Topology.Framework.Actions.LinkFilters;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.Filters.Generators
{
    internal class FoundPathViaDirectLinksGenerator : IFilterGenerator
    {
        public INewLinksFilter Generate(INodeFactory factory)
        {
            return Layer2CamBasedLinksFilter.CreateByFoundPathViaDirectLinks();
        }

        public string Description { get { return KnownTopologyFilters.FoundPathViaDirectLinks; } }
    }
}
