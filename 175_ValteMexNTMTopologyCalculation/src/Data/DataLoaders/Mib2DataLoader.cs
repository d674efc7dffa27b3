/*
 * Produces a system-name record for each discovered node that has both a non-empty SysName and an
 * IP address. Each record pairs the name with the address string, and all records are stored.
 */
using System.Linq;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Data;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;
using ValteMex.NTM.Topology.Calculation.Models;


namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    internal class Mib2DataLoader : IDataLoader
    {
        public void LoadData(ICalculationDataAccessor calculationStoreAccessor, ICollectionsStore collectionsStore)
        {
            var nodes = calculationStoreAccessor.GetDataCollection<DiscoveredNodeEntry>();

            // The filter runs before the projection, so ToString is never called on a null
            // address. The sequence is handed to the store unmaterialized.
            collectionsStore.InsertDataIntoStore(nodes.Where(n => !string.IsNullOrEmpty(n.SysName) && n.IPAddress != null).Select(n => new Mib2Info
            {
                IPAddress = n.IPAddress.ToString(),
                SysName = n.SysName
            }));
        }

        public string LoaderName => KnownDataLoaders.Mib2DataLoader;
    }
}
