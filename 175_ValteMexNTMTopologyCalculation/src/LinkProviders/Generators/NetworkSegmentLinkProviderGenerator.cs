/*
 * Creates a network segment link provider from the node factory alone and does not use the
 * collections or mappers. Description returns the known provider name.
 */
using System.Collections.Generic;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.LinkProviders.Generators
{
    internal class NetworkSegmentLinkProviderGenerator : ILinkProvidersGenerator
    {
        public ILinkProvider Generate(ICollectionsStore collections, INodeFactory factory, List<ILinkMapper> mappers)
        {
            return new NetworkSegmentLinkProvider(factory);
        }

        public string Description
        {
            get
            {
                return KnownTopologyLinkProviders.NetworkSegmentLinkProvider;
            }
        }
    }
}
