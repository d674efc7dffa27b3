/*
 * Builds the network segment link provider from collected IP address ranges and subnets. It names
 * the provider NetworkSegmentProvider and hands it the node factory plus a callback for new node
 * IDs.
 */
using ValteMex.Orion.Topology.Framework.Engine;
using System.Linq;
using System.Collections.Generic;

namespace ValteMex.NTM.Topology.Calculation.LinkProviders.Generators
{
    internal class NetworkSegmentProviderGenerator : ILinkProvidersGenerator
    {
        public ILinkProvider Generate(ICollectionsStore collections, INodeFactory factory, List<ILinkMapper> mappers)
        {
            return NetworkSegmentProvider.CreateBySubnetsAndRanges(KnownTopologyLinkProviders.NetworkSegmentProvider,
                                                                () => factory.AllNodes().Max(n => n.Id.Value) + 1, factory,
                                                                collections.GetCalculationData<NTM.Data.Models.IpAddressRange>(),
                                                                collections.GetCalculationData<Orion.Core.Models.Discovery.Subnet>());
        }

        public string Description { get { return KnownTopologyLinkProviders.NetworkSegmentProvider; } }
    }
}
