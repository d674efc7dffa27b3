/*
 * Supplies the layer 3 subnet link provider, built on each Generate call from a subnet filter.
 */
using ValteMex.Orion.Topology.Framework.Actions.L3;
using ValteMex.Orion.Topology.Framework.Engine;
using System.Collections.Generic;

namespace ValteMex.NTM.Topology.Calculation.LinkProviders.Generators
{
    internal class L3SubnetProviderGenerator : ILinkProvidersGenerator
    {
        public ILinkProvider Generate(ICollectionsStore collections, INodeFactory factory, List<ILinkMapper> mappers)
        {
            // A fresh CalculationHelper on each call supplies the subnet filter; the second
            // argument is fixed to false.
            return Layer3SubnetLinkProvider.Create(new CalculationHelper().SubnetFilter, false);
        }

        public string Description => KnownTopologyLinkProviders.Layer3SubnetLinkProvider;
    }
}
