using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Topology.Calculation.Data;

namespace ValteMex.NTM.Topology.Calculation.Data
{
    /// <summary>
    /// Calculation data accessor.
    /// </summary>
    class CalculationDataAccessor: ICalculationDataAccessor
    {
        /// <summary>
        /// The calculation database allow store different calculation collections: PollinEngine, SubnetCache (for VLan) etc.
        /// </summary>
        private readonly CalculationInMemoryStorage calculationStore;
        /// <summary>
        /// Initializes a new instance of the ClaculationDataAccessor. It's used CalculationInMemoryStorage as store for data.
        /// </summary>
        public CalculationDataAccessor(StoreBase store)
        {
            // Only an in-memory calculation storage can be used, because its Data dictionary is
            // accessed directly.
            if (!(store is CalculationInMemoryStorage))
            {
                throw new ArgumentException("store");
            }
            this.calculationStore = (CalculationInMemoryStorage)store;
        }

        /// <summary>
        /// Get collection of objects by type from store.
        /// </summary>
        /// <typeparam name="T">Type of data collection.</typeparam>
        /// <returns>Collection of objects.</returns>
        public List<T> GetDataCollection<T>()
        {
            // An unknown type gives an empty list rather than an error.
            if (!this.calculationStore.Data.ContainsKey(typeof(T)))
            {
                return new List<T>();
            }

            // Cast<T> throws if an item stored under the key cannot be cast to T.
            return this.calculationStore.Data[typeof(T)].Cast<T>().ToList();
        }

        /// <summary>
        /// Add calculation collection.
        /// </summary>
        /// <typeparam name="T">Type of objects.</typeparam>
        /// <param name="data">Calculation collection.</param>
        public void AddDataCollection<T>(IEnumerable<T> data)
        {
            // Each type key can be added only once. Use MergeDataCollection to extend an existing
            // collection.
            if (this.calculationStore.Data.ContainsKey(typeof(T)))
            {
                throw new ArgumentException("Such data collection type already exist");
            }

            this.calculationStore.Data.Add(typeof(T), new List<object>());
            this.calculationStore.Data[typeof(T)].AddRange(data.Select(i => (object)i));
        }

        /// <summary>
        /// Merge calculation collection.
        /// </summary>
        /// <typeparam name="T">Type of objects.</typeparam>
        /// <param name="data">Calculation collection.</param>
        /// <param name="comparer">Comparer</param>
        public void MergeDataCollection<T>(IEnumerable<T> data, IEqualityComparer<T> comparer)
        {
            // Merging needs the collection to exist already; call AddDataCollection first.
            if (!this.calculationStore.Data.ContainsKey(typeof(T)))
            {
                throw new InvalidOperationException("Such data collection type does not exist");
            }

            // Existing and new items are combined, and then the stored list is replaced. With a
            // null comparer, duplicates are kept.
            var existingData = this.GetDataCollection<T>();
            existingData.AddRange(data);
            this.RemoveDataCollection<T>();
            this.AddDataCollection(comparer != null ? existingData.Distinct(comparer) : existingData);
        }

        /// <summary>
        /// Has specefied data type in store.
        /// </summary>
        /// <typeparam name="T">Type of data.</typeparam>
        /// <returns>True if data type exist in store.</returns>
        public bool HasDataOfType<T>()
        {
            // Also returns false when the key is present but its list is null.
            return this.calculationStore.Data.ContainsKey(typeof(T)) && this.calculationStore.Data[typeof(T)] != null;
        }

        /// <summary>
        /// Remove calculation collection.
        /// </summary>
        /// <typeparam name="T">Type of objects.</typeparam>
        public void RemoveDataCollection<T>()
        {
            // Removing a type that is not stored does nothing.
            this.calculationStore.Data.Remove(typeof(T));
        }

        /// <summary>
        /// Clears all calculation collection.
        /// </summary>
        public void ClearDataCollections()
        {
            this.calculationStore.Data.Clear();
        }
    }
}
