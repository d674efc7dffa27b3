/*
 * Builds the route table feature provider keyed by IP address from route records. Only entries
 * whose route type and whose interface type are both allowed by the calculation configuration are
 * kept.
 */
using System.Linq;
using System.Collections.Generic;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Actions.L3;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators
{
    internal class RouteEntriesGenerator : IFeatureProviderGenerator
    {
        public IFeatureProvider Generate(ICollectionsStore collections, CalculationConfiguration config)
        {
            var helper = new CalculationHelper();
            List<TopologyInterface> interfaceInfos = collections.GetCalculationData<TopologyInterface>();
            var allowedRouteTypes = CalculationHelper.GetAlowedRouteTypes(config);
            var alowedInterfaceTypes = CalculationHelper.GetAlowedInterfaceTypes(config);

            // Each record is rebuilt as a new RouteInfo that sets only IpAddress and the filtered
            // Entries list. An entry survives only if both checks pass, so an allowed route type
            // on a disallowed interface type is dropped. The interface type is resolved from the
            // TopologyInterface data by the record's IP and the entry's IfIndex.
            var data = collections.GetCalculationData<RouteInfo>()
                .Select(r => new RouteInfo
                {
                    IpAddress = r.IpAddress,
                    Entries = r.Entries.Where(e => allowedRouteTypes.Contains(e.RouteType) && 
                    alowedInterfaceTypes.Contains(CalculationHelper.GetInterfaceType(
                        Orion.Topology.Framework.Features.IpAddress.TryCreate(r.IpAddress), e.IfIndex, interfaceInfos))).ToList()
                });

            return RouteTableEntryListFeatureProvider.CreateByIpAddressFeature(data,
                it => helper.CreateIP(it.IpAddress),
                it => helper.CreateRouteFeature(it, helper.CreateIP));
        }

        public string Description { get { return KnownFeatureProviders.RouteTableEntryListFeatureProvider; } }
    }
}
