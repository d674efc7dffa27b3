/*
 * Turns stored discovered interfaces into one topology interface record per discovered node with
 * an IP address, keyed by the node's IP string. Interfaces are tied to nodes through
 * DiscoveredNodeId. Each one is copied field by field into a TopologyInterfaceEntry, and its
 * discovered interface id is kept as DiscoveredId. The finished list is written to the collections
 * store in a single call.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Data;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;
using ValteMex.NTM.Topology.Calculation.Models;

namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    class InterfacesLoader : IDataLoader
    {
        public void LoadData(ICalculationDataAccessor calculationStoreAccessor, ICollectionsStore collectionsStore)
        {
            var nodes = calculationStoreAccessor.GetDataCollection<DiscoveredNodeEntry>();
            var interfaces = calculationStoreAccessor.GetDataCollection<StoredDiscoveredInterface>();

            List<TopologyInterface> allEntries = new List<TopologyInterface>();
            foreach (DiscoveredNodeEntry node in nodes)
            {
                if (node.IPAddress == null) continue;

                // Matching uses DiscoveredNodeId, not the NodeId field the other loaders use. The
                // whole interface collection is scanned once per node.
                var nodeInterfaces = interfaces.Where(e => e.DiscoveredNodeId == node.NodeID).ToList();

                // A node with no interfaces still gets a record, with an empty Entries list.
                TopologyInterface nodeEntries = new TopologyInterface
                {
                    IPAddress = node.IPAddress.ToString(),
                    Entries = new List<TopologyInterfaceEntry>()
                };
                foreach (StoredDiscoveredInterface val in nodeInterfaces)
                {
                    TopologyInterfaceEntry entry = new TopologyInterfaceEntry
                    {
                        InterfaceIndex = val.InterfaceIndex,
                        InterfaceName = val.InterfaceName,
                        InterfaceType = val.InterfaceType,
                        PhysicalAddress = val.PhysicalAddress,
                        DiscoveredId = val.DiscoveredInterfaceId,
                        IfName = val.IfName
                    };
                    nodeEntries.Entries.Add(entry);

                }
                allEntries.Add(nodeEntries);
            }
            collectionsStore.InsertDataIntoStore(allEntries);
        }

        public string LoaderName => KnownDataLoaders.InterfacesLoader;

    }
}
