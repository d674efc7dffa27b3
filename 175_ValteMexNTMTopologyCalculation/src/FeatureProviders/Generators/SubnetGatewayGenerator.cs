/*
 * Supplies the subnet gateway feature provider, built by the framework's route-table-entry factory
 * method, under its known description; each Generate call creates a new provider.
 */
using ValteMex.Orion.Topology.Framework.Actions.L3;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators
{
    internal class SubnetGatewayGenerator : IFeatureProviderGenerator
    {
        public IFeatureProvider Generate(ICollectionsStore collections, Models.CalculationConfiguration config)
        {
            return SubnetGatewayFeatureProvider.CreateFromRouteTableEntryList();
        }

        public string Description => KnownFeatureProviders.SubnetGatewayFeatureProvider;
    }
}
