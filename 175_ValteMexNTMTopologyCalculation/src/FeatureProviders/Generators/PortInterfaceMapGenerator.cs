/*
 * Builds a port-to-interface-index feature provider keyed by IP address. Each PortMapInfo record
 * is flattened into one item per entry, and each item pairs the record's IP with that entry's port
 * and interface index.
 */
using System.Linq;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Actions.FeatureProviders;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.FeatureProviders.Generators
{
    internal class PortInterfaceMapGenerator : IFeatureProviderGenerator
    {
        public IFeatureProvider Generate(ICollectionsStore collections, CalculationConfiguration config)
        {
            var helper = new CalculationHelper();
            return PortInterfaceMapFeatureProvider.CreateByIpAddress(
                from it in collections.GetCalculationData<PortMapInfo>()
                from entry in it.Entries
                select new
                {
                    IP = it.IPAddress,
                    IfIndex = Orion.Topology.Framework.Features.IfIndex.TryCreate(entry.InterfaceIndex),
                    Port = Orion.Topology.Framework.Features.PortID.TryCreate(entry.Port)
                },
                it => helper.CreateIP(it.IP),
                it => it.Port,
                it => it.IfIndex
            );
        }

        public string Description { get { return KnownFeatureProviders.PortInterfaceMapFeatureProvider; } }
    }
}
