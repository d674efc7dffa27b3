/*
 * Copies the discovery scope, first the subnets and then the IP address ranges, straight from the
 * calculation data into the collections store, with no per-node grouping or filtering.
 */
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Topology.Common;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Data;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;

namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    internal class DiscoveryScopeLoader : IDataLoader
    {
        public void LoadData(ICalculationDataAccessor calculationStoreAccessor, ICollectionsStore collectionsStore)
        {
            // Subnets are inserted before address ranges, each as its own collection.
            collectionsStore.InsertDataIntoStore(calculationStoreAccessor.GetDataCollection<Subnet>());
            collectionsStore.InsertDataIntoStore(calculationStoreAccessor.GetDataCollection<IpAddressRange>());
        }

        public string LoaderName => KnownDataLoaders.DiscoveryScopeLoader;
    }
}
