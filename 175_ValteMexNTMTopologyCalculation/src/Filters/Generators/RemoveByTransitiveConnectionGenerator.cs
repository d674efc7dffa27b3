/*
 * Supplies the Layer2CamBasedLinksFilter made by its remove-by-transitive-connection factory, a
 * new one on each Generate call, described by the RemoveByTransitiveConnection key.
 */
using ValteMex.Orion.Topology.Framework.Actions.LinkFilters;
using ValteMex.Orion.Topology.Framework.Engine;
namespace ValteMex.NTM.Topology.Calculation.Filters.Generators
{
    internal class RemoveByTransitiveConnectionGenerator : IFilterGenerator
    {
        public INewLinksFilter Generate(INodeFactory factory)
        {
            return Layer2CamBasedLinksFilter.CreateFilterRemoveByTransitiveConnection();
        }

        public string Description => KnownTopologyFilters.RemoveByTransitiveConnection;
    }
}
