/*
 * Supplies the Layer2CamBasedLinksFilter made by its moving-links-to-directly-connected-node
 * factory, a new one on each Generate call, described by the LinksToDirectlyConnectedNode key.
 */
using ValteMex.Orion.Topology.Framework.Actions.LinkFilters;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.Filters.Generators
{
    internal class LinksToDirectlyConnectedNodeGenerator : IFilterGenerator
    {
        public INewLinksFilter Generate(INodeFactory factory)
        {
            return Layer2CamBasedLinksFilter.CreateMovingLinksToDirectlyConnectedNode();
        }

        public string Description => KnownTopologyFilters.LinksToDirectlyConnectedNode;
    }
}
