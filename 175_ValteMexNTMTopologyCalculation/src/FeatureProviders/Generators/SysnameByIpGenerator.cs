/*
 * Builds the sysname-by-IP feature provider from two sources joined in order: first each MIB-2
 * record's own IP and sysname, then every LLDP entry's remote IP and remote system name. One
 * helper converts both parts of each pair, so IPs go through its memoizer and sysnames through its
 * validator. Description returns the provider's known name.
 */
using System.Linq;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Actions.FeatureProviders;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators
{
    internal class SysnameByIpGenerator : IFeatureProviderGenerator
    {
        public IFeatureProvider Generate(ICollectionsStore collections, CalculationConfiguration config)
        {
            var helper = new CalculationHelper();

            return SysNameFeatureProvider.CreateByIpAddress(
                helper.JoinSequences(collections.GetCalculationData<Mib2Info>().Select(it => new { IP = it.IPAddress, Sysname = it.SysName }),
                                     collections.GetCalculationData<LldpInfo>().SelectMany(it =>
                                        it.Entries.Select(entry => new { IP = entry.RemoteIpAddress, Sysname = entry.RemoteSystemName }))),
                it => helper.CreateIP(it.IP),
                it => helper.CreateSysname(it.Sysname));
        }

        public string Description
        {
            get
            {
                return KnownFeatureProviders.SysNameFeatureProvider;
            }
        }
    }
}
