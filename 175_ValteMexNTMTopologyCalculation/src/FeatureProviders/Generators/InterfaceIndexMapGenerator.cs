/*
 * Flattens the TopologyInterface calculation data into one record per interface entry and passes
 * those records to the framework's interface index map provider. Each record is keyed by its
 * interface's IP address, with its name and index converted through IfName.TryCreate and
 * IfIndex.TryCreate.
 */
using System.Linq;
using ValteMex.NTM.Topology.Calculation.Models;
using System.Net;
using ValteMex.Orion.Topology.Framework.Features;
using ValteMex.Orion.Topology.Framework.Common;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators
{
    internal class InterfaceIndexMapGenerator : IFeatureProviderGenerator
    {
        public IFeatureProvider Generate(ICollectionsStore collections, CalculationConfiguration config)
        {
            var helper = new CalculationHelper();
            // An interface with three entries yields three records that share its IPAddress, and
            // one with no entries yields none; the query is deferred and runs only when
            // enumerated.
            var list = (from it in collections.GetCalculationData<TopologyInterface>()
                        from entry in it.Entries
                        select new { IP = it.IPAddress, IfIndex = entry.InterfaceIndex, IfName = entry.InterfaceName });

            return Orion.Topology.Framework.Actions.FeatureProviders.InterfaceIndexMapFeatureProvider.CreateByIpAddress(
                     list,
                     it => helper.CreateIP(it.IP),
                     it => IfName.TryCreate(it.IfName),
                     it => IfIndex.TryCreate(it.IfIndex));
        }

        public string Description
        {
            get { return KnownFeatureProviders.InterfaceIndexMapFeatureProvider; }
        }

    }
}
