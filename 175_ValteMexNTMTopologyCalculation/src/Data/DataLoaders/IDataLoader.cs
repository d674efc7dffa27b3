namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    /// <summary>
    /// Interface describing general method for data loaders.
    /// </summary>
    public interface IDataLoader
    {
        /// <summary>
        /// Loads data for calculation from database or other source
        /// </summary>
        /// <param name="calculationStoreAccessor">Calculation data container</param>
        /// <param name="collectionsStore">Store of collections</param>
        void LoadData(ICalculationDataAccessor calculationStoreAccessor, ICollectionsStore collectionsStore);

        
        /// <summary>
        /// Loaded data description
        /// </summary>
        string LoaderName { get; }
    }
}
