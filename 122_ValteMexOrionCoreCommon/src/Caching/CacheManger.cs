namespace ValteMex.Orion.Core.Common.Caching
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using ValteMex.Common.Threading;

    /// <summary>
    ///  CacheManager for the possible entity and its key types.
    /// </summary>
    /// <typeparam name="TEntityType">The type of entity.</typeparam>
    /// <typeparam name="TKey">The info for the entity key.</typeparam>
    public class CacheManger<TEntityType, TKey> : ICache<TEntityType, TKey>
        where TEntityType : class, new()
    {
        private readonly Func<TKey, TEntityType> _retriveFunc;
        private readonly Func<List<TEntityType>> _loadFunc;
        /// <summary>
        /// Not readonly, because InvalidateCache replaces the whole wrapper.
        /// </summary>
        private LazyWithoutExceptionCache<List<TEntityType>> _cacheStore;

        ///<inheritdoc/>
        public IEnumerable<TEntityType> CacheStore
        {
            get
            {
                // The first read after construction or invalidation runs the load function.
                return _cacheStore.Value.AsEnumerable();
            }
        }

        /// <summary>
        ///  Constructor for the new cache manager instance.
        /// </summary>
        /// <param name="retriveFunc">Function to be used to retrieve an entity from cache.</param>
        /// <param name="loadFunc">Function to load cache from a datasource across cache store is built.</param>
        public CacheManger(Func<TKey, TEntityType> retriveFunc, Func<List<TEntityType>> loadFunc)
        {
            _retriveFunc = retriveFunc;
            _loadFunc = loadFunc;

            _cacheStore = _cacheStore ?? new LazyWithoutExceptionCache<List<TEntityType>>(loadFunc);
        }

        ///<inheritdoc />
        public TEntityType GetValueByKey(TKey id)
        {
            // Calls the retrieve function every time and never looks at the loaded list.
            return _retriveFunc.Invoke(id);
        }

        ///<inheritdoc />
        public void InvalidateCache()
        {
            // A new wrapper is swapped in atomically instead of clearing the old one. Readers
            // already holding the old list keep it, and the next read of CacheStore reloads.
            LazyWithoutExceptionCache<List<TEntityType>> newCacheStore = new LazyWithoutExceptionCache<List<TEntityType>>(_loadFunc);
            Interlocked.Exchange(ref _cacheStore, newCacheStore);
        }
    }
}
