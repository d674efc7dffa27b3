/*
 * Resolves a data loader by name through a shared loader factory and runs it, so that it fills a
 * collections store from a calculation data accessor. The constructor rejects null dependencies
 * and takes the factory singleton. After that, LoadData can be called once per loader name, and
 * every call writes into the same store.
 */
using System;

using ValteMex.Logging;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Data;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;

namespace ValteMex.NTM.Topology.Calculation
{
    public class CalculationDataLoader
    {
        private readonly Log log = new Log();
        private readonly CalculationCollectionsStore _collectionsStore;
        private readonly ICalculationDataAccessor _accessor;
        private readonly IDataLoadersFactory _loadersFactory;

        public CalculationDataLoader(CalculationCollectionsStore collectionsStore, ICalculationDataAccessor accessor)
        {
            if (collectionsStore == null)
            {
                throw new ArgumentNullException(nameof(collectionsStore));
            }

            if (accessor == null)
            {
                throw new ArgumentNullException(nameof(accessor));
            }

            _collectionsStore = collectionsStore;
            _accessor = accessor;
            _loadersFactory = DataLoadersFactory.GetInstance();
        }

        public void LoadData(string knownLoader)
        {
            var dataLoader = _loadersFactory.CreateLoader(knownLoader);
            // When the factory returns null for a name, a warning is logged and nothing is loaded,
            // instead of an exception being thrown.
            if (dataLoader != null)
            {
                dataLoader.LoadData(_accessor, _collectionsStore);
            }
            else
            {
                log.WarnFormat("DataLoader {0} was not found, skipping.", knownLoader);
            }
        }
    }
}
