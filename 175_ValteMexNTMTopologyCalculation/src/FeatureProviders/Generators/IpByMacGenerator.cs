/*
 * Builds a feature provider that assigns IP address lists to nodes by MAC address. The IP/MAC
 * pairs come from two sources: entries of topology interface records whose interface type the
 * configuration allows, each paired with its record's IP, and all ARP cache entries. JoinSequences
 * combines both streams. CreateByMac then receives selectors that turn each pair's MAC into a
 * validated key and its IP into an address.
 */
using System;
using System.Linq;
using ValteMex.NTM.Common.NumberUtils;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Actions.FeatureProviders;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators
{
    internal class IpByMacGenerator : IFeatureProviderGenerator
    {
        public IFeatureProvider Generate(ICollectionsStore collections, Models.CalculationConfiguration config)
        {
            var helper = new CalculationHelper();
            var alowedInterfaceTypes = CalculationHelper.GetAlowedInterfaceTypes(config);

            var iptomac = ((helper.JoinSequences(collections.GetCalculationData<TopologyInterface>().SelectMany(
                it => it.Entries.Where(entry => alowedInterfaceTypes.Contains(entry.InterfaceType)).Select(entry => new IpMacPair<string, string>(it.IPAddress, entry.PhysicalAddress))),
                collections.GetCalculationData<ArpCacheInfo>().SelectMany(it => it.Entries).Select(
                        entry => new IpMacPair<string, string>(entry.IpAddress, entry.MacAddress)))));

            var provider = IpAddressListFeatureProvider.CreateByMac(
                iptomac,
                it => helper.GetValidAddress(helper.CreateMac(it.MAC)),
                it => helper.CreateIP(it.IP),
                true,
                false);

            return provider;
        }

        public string Description => KnownFeatureProviders.IpAddressListFeatureProviderByMac;
    }
}
