using System;

namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    /// <summary>
    /// Interface for data loaders factory.
    /// </summary>
    internal interface IDataLoadersFactory
    {
        /// <summary>
        /// Method for creation of desired data loader generator.
        /// </summary>
        /// <param name="description">Data loader description</param>
        /// <returns>Data loader of demanded data loader</returns>
        IDataLoader CreateLoader(string description);

        /// <summary>
        /// Provides data loaded type
        /// </summary>
        /// <param name="description">Data loader description</param>
        /// <returns>Data loader of demand type</returns>
        Type GetLoaderTypeByDescription(string description);
    }
}
