using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.NTM.Topology.Calculation
{
    /// <summary>
    /// Interface defining collections manipulation operations in store.
    /// </summary>
    public interface ICollectionsStore
    {
        /// <summary>
        /// Stores copy of given collection using comparer .
        /// If collection of T is already in store, then union of collections is used.
        /// </summary>
        /// <typeparam name="T">Type of objects stored in store. Used for distinction between objects</typeparam>
        /// <param name="collection">Collection for store</param>
        /// <param name="comparer">Comparer of stored objects</param>
        void InsertDataIntoStore<T>(IList<T> collection, IEqualityComparer<T> comparer) where T : class;

        /// <summary>
        /// Stores copy of given collection.
        /// If item with same reference is already in store, then no action is made.
        /// </summary>
        /// <typeparam name="T">Type of objects stored in store. Used for distinction between objects</typeparam>
        /// <param name="collection">Collection for store</param>
        void InsertDataIntoStore<T>(IEnumerable<T> collection) where T : class;

        /// <summary>
        /// Checks whether data type T is loaded in store
        /// </summary>
        /// <typeparam name="T">Data type</typeparam>
        /// <returns>Is type T in collection store</returns>
        bool IsDataLoaded<T>() where T : class;

        /// <summary>
        /// Returns collection of given type from store
        /// </summary>
        /// <typeparam name="T">Requested type</typeparam>
        /// <returns>Collection of requested type</returns>
        List<T> GetCalculationData<T>() where T : class;

        /// <summary>
        /// Returns collection of given type from store
        /// </summary>
        /// <typeparam name="T">Requested type</typeparam>
        /// <returns>Collection of requested type</returns>
        List<T> GetCalculationData<T>(Func<T, bool> filter) where T : class;
    }
}
