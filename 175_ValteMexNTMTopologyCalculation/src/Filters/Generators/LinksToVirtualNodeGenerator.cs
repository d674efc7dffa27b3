/*
 * Supplies the CAM-based layer 2 links filter that moves links to a virtual node, built from the
 * given node factory, under its known description.
 */
using ValteMex.Orion.Topology.Framework.Actions.LinkFilters;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.Filters.Generators
{
    internal class LinksToVirtualNodeGenerator : IFilterGenerator
    {
        public INewLinksFilter Generate(INodeFactory factory)
        {
            return Layer2CamBasedLinksFilter.CreateMovingLinksToVirtualNode(factory);
        }

        public string Description => KnownTopologyFilters.LinksToVirtualNode;
    }
}
