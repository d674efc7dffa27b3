/*
 * Returns a Layer 3 next-hop link provider created with true and ignores the collections, node
 * factory and mappers it receives. Description returns the known provider name.
 */
using System.Collections.Generic;
using ValteMex.Orion.Topology.Framework.Actions.L3;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.LinkProviders.Generators
{
    class L3NextHopProviderGenerator : ILinkProvidersGenerator
    {
        public ILinkProvider Generate(ICollectionsStore collections, INodeFactory factory, List<ILinkMapper> mappers)
        {
            return Layer3NextHopLinkProvider.Create(true);
        }

        public string Description
        {
            get
            {
                return KnownTopologyLinkProviders.Layer3NextHopLinkProvider;
            }
        }
    }
}
