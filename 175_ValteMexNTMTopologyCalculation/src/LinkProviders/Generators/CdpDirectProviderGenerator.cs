/*
 * Creates a CDP direct link provider that pairs each CDP entry's device ID with the IP of the
 * record containing that entry, not an address of the entry itself. It converts both values
 * through one helper's CreateIP and CreateCdp, then wraps the provider in a LinkMapperLinkProvider
 * with the supplied mappers. Description returns the known provider name.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Actions.LinkProviders;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.LinkProviders.Generators
{
    internal class CdpDirectProviderGenerator : ILinkProvidersGenerator
    {
        public ILinkProvider Generate(ICollectionsStore collections, INodeFactory factory, List<ILinkMapper> mappers)
        {
            var helper = new CalculationHelper();

            return new Orion.Topology.Framework.Actions.LinkProviders.LinkMapperLinkProvider(CdpDirectLinkProvider.CreateByIpAddress(
                "cdp ID to IP",
                true,
                factory,
                collections.GetCalculationData<CdpInfo>().SelectMany(it => it.Entries.Select(entry => new { DeviceID = entry.DeviceId, IP = it.IpAddress })),
                it => helper.CreateIP(it.IP),
                it => helper.CreateCdp(it.DeviceID)), mappers);
        }

        public string Description
        {
            get
            {
                return KnownTopologyLinkProviders.CdpDirectLinkProvider;
            }
        }
    }
}
