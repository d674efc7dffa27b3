using ValteMex.Orion.Topology.Calculation;
using ValteMex.Orion.Topology.Calculation.Data;
using ValteMex.Orion.Topology.Calculation.Data.DataLoaders;
using ValteMex.Orion.Topology.Data.Models.Topology;

namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    /// <summary>
    /// Passes spanning tree entries to the store unchanged, with no per-node grouping and no IP
    /// filter.
    /// </summary>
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
