/*
 * Supplies the virtualization link provider, returning a new VirtualizationLinkProvider on each
 * Generate call under the VirtualizationLinkProvider key.
 */
using ValteMex.Orion.Topology.Framework.Engine;
using System.Collections.Generic;
namespace ValteMex.NTM.Topology.Calculation.LinkProviders.Generators
{
    internal class VirtualizationLinkProviderGenerator : ILinkProvidersGenerator
    {
        public ILinkProvider Generate(ICollectionsStore collections, INodeFactory factory, List<ILinkMapper> mappers)
        {
            return new VirtualizationLinkProvider();
        }

        public string Description => KnownTopologyLinkProviders.VirtualizationLinkProvider;
    }
}
