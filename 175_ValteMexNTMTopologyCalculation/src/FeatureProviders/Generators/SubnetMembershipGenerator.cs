/*
 * Registers the framework's subnet membership feature provider under the
 * SubnetMembershipFeatureProvider name. The provider is built from interface address lists, so the
 * collections and configuration passed to Generate are not used.
 */
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Actions.DuplicateDetectors;
using ValteMex.Orion.Topology.Framework.Actions.L3;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators
{
    internal class SubnetMembershipGenerator : IFeatureProviderGenerator
    {
        public IFeatureProvider Generate(ICollectionsStore collections, CalculationConfiguration config)
        {
            return SubnetMembershipFeatureProvider.CreateFromInterfaceAddressList();
        }

        public string Description { get { return KnownFeatureProviders.SubnetMembershipFeatureProvider; } }
    }
}
