using System.Collections.Generic;

namespace ValteMex.NTM.Topology.Calculation.Data
{
    /// <summary>
    /// Interface for Calculation data accessor.
    /// </summary>
    public interface ICalculationDataAccessor
    {
        /// <summary>
        /// Function for obtaining data collection which was set as calculation input
        /// </summary>
        /// <typeparam name="T">Calculation type</typeparam>
        /// <returns>List of data records</returns>
        List<T> GetDataCollection<T>();

        /// <summary>
        /// Method for adding data collection as calculation input - rewrite existing collection if exitss
        /// </summary>
        /// <typeparam name="T">Calculation type</typeparam>
        /// <param name="data">Calculation data records</param>
        void AddDataCollection<T>(IEnumerable<T> data);

        /// <summary>
        /// Method for merging data collection as calculation input - extends existing collection if exists.
        /// Uses unification of existing and new data collection.
        /// New items in collections are those who are not equals to any item in existing collection.
        /// </summary>
        /// <typeparam name="T">Calculation type</typeparam>
        /// <param name="data">Calculation data records</param>
        /// <param name="comparer">Comparer for data items</param>
        void MergeDataCollection<T>(IEnumerable<T> data, IEqualityComparer<T> comparer);

        /// <summary>
        /// Check if data of given type are in this accessor
        /// </summary>
        /// <typeparam name="T">Type for checking</typeparam>
        /// <returns>whether have type data</returns>
        bool HasDataOfType<T>();

        /// <summary>
        /// Data collection for selected type
        /// </summary>
        /// <typeparam name="T">Type for removing</typeparam>
        void RemoveDataCollection<T>();

        /// <summary>
        /// Clears complete collection store
        /// </summary>
        void ClearDataCollections();
    }
}
