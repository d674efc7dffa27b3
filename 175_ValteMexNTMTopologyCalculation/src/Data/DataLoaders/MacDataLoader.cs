/*
 * Builds per-node MAC address lists from the NodeMACAddress rows and stores one MacInfo for each
 * discovered node that has an IP address. Each raw MAC value is passed through
 * MacAddress.TryCreate before it is added.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Data;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Features;

namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    class MacDataLoader : IDataLoader
    {
        public void LoadData(ICalculationDataAccessor calculationAccessor, ICollectionsStore collectionsStore)
        {
            var nodeMACAddresses = calculationAccessor.GetDataCollection<NodeMACAddress>();
            var nodes = calculationAccessor.GetDataCollection<DiscoveredNodeEntry>();

            List<MacInfo> allEntries = new List<MacInfo>();
            foreach (DiscoveredNodeEntry node in nodes)
            {
                if (node.IPAddress == null) continue;

                // Only IpAddress is set here, so the Add calls below depend on MacInfo supplying
                // its Entries collection.
                MacInfo entries = new MacInfo { IpAddress = node.IPAddress.ToString(), };

                var macEntries = nodeMACAddresses.Where(m => m.NodeId == node.NodeID).ToList();
                foreach (NodeMACAddress address in macEntries)
                {
                    // Whatever TryCreate returns is added with no check here, so the list holds
                    // one item per matching row.
                    entries.Entries.Add(MacAddress.TryCreate(address.MAC));
                }
                allEntries.Add(entries);
            }
            collectionsStore.InsertDataIntoStore(allEntries);
        }

        public string LoaderName => KnownDataLoaders.MacDataLoader;

    }
}
