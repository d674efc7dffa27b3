/*
 * Stores one node record for every discovered node, pairing its discovery id with its IP address
 * as a string.
 */
using System.Linq;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Data;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;
using ValteMex.NTM.Topology.Calculation.Models;

namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    class NodesDataLoader : IDataLoader
    {
        public void LoadData(ICalculationDataAccessor calculationStoreAccessor, ICollectionsStore collectionsStore)
        {
            var nodes = calculationStoreAccessor.GetDataCollection<DiscoveredNodeEntry>();

            // Unlike the other loaders, this one keeps nodes without an IP. The null-conditional
            // call leaves their IpAddress null instead of throwing.
            var resultNodes = nodes.Select(n => new NodeInfo
                {
                    IpAddress = n.IPAddress?.ToString(),
                    DiscoveryId = n.NodeID
                });
            collectionsStore.InsertDataIntoStore(resultNodes);
        }

        public string LoaderName => KnownDataLoaders.NodesDataLoader;
    }
}
