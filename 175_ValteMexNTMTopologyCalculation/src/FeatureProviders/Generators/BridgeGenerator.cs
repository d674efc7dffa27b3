/*
 * Builds the CAM table feature provider from collected bridge data. Generate flattens every
 * BridgeInfo into (IP, Port, Mac) triples and hands them to CamTableFeatureProvider with a
 * converter for each field.
 */
using ValteMex.Orion.Topology.Framework.Actions.FeatureProviders;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.NTM.Topology.Calculation.Models;
using System.Linq;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators
{
    internal class BridgeGenerator : IFeatureProviderGenerator
    {
        public IFeatureProvider Generate(ICollectionsStore collections, CalculationConfiguration config)
        {
            // One helper instance serves both the IP and the MAC converter.
            var helper = new CalculationHelper();
            // Each kept entry takes its parent bridge's IpAddress, and entries failing IsValid are
            // dropped, so a bridge with three entries, one of Status 2, yields two triples; the
            // query is deferred and runs only when the provider enumerates it.
            var bridgeAddressPortPairs = collections.GetCalculationData<BridgeInfo>()
                .SelectMany(it => it.Entries.Where(entry => entry.IsValid()).Select(entry => new { IP = it.IpAddress, Port = entry.Port, Mac = entry.MacAddress }));

            return CamTableFeatureProvider.CreateByIpAddress(bridgeAddressPortPairs,
                it => helper.CreateIP(it.IP),
                it => PortID.TryCreate(it.Port),
                it => helper.CreateMac(it.Mac));
        }

        public string Description => KnownFeatureProviders.CamTableFeatureProvider;
    }
}
