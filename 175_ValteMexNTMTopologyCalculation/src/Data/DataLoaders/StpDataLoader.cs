/*
 * Passes the spanning tree entries from the calculation data to the collections store unchanged.
 * It does no grouping by node and no filtering on IP address.
 */
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Data;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    internal class StpDataLoader : IDataLoader
    {
        public void LoadData(ICalculationDataAccessor calculationStoreAccessor, ICollectionsStore collectionsStore)
        {
            var allEntries = calculationStoreAccessor.GetDataCollection<StpEntry>();

            collectionsStore.InsertDataIntoStore(allEntries);
        }

        public string LoaderName => KnownDataLoaders.StpDataLoader;
    }
}
