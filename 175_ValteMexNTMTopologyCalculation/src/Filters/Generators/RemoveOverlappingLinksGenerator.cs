/*
 * Supplies the Layer2CamBasedLinksFilter made by its remove-overlapping-links factory, a new one
 * on each Generate call, described by the RemoveOverlappingLinks key.
 */
using ValteMex.Orion.Topology.Framework.Actions.LinkFilters;
using ValteMex.Orion.Topology.Framework.Engine;
namespace ValteMex.NTM.Topology.Calculation.Filters.Generators
{
    internal class RemoveOverlappingLinksGenerator : IFilterGenerator
    {
        public INewLinksFilter Generate(INodeFactory factory)
        {
            return Layer2CamBasedLinksFilter.CreateByRemoveOverlappingLinks();
        }

        public string Description => KnownTopologyFilters.RemoveOverlappingLinks;
    }
}
