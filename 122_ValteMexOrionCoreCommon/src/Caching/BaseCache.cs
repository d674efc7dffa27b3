namespace ValteMex.Orion.Core.Common.Caching
{
    /// <summary>
    ///  Abstract class to implement cache which uses the cache manager backend.
    /// </summary>
    /// <typeparam name="TEntityType">The type of the entity for which the cache implementation is required.</typeparam>
    /// <typeparam name="TKey">The key type for the entity.</typeparam>
    public abstract class BaseCache<TEntityType, TKey>
        where TEntityType : class, new()
    {
        /// <summary>
        ///  Caching layer for the cache implementation.
        /// </summary>
        protected ICache<TEntityType, TKey> CacheManager { get; set; }

        /// <summary>
        /// Invalidates the cache values.
        /// </summary>
        public void InvalidateCache()
        {
            // CacheManager must be set by the derived constructor before this is called; otherwise
            // it throws NullReferenceException.
            CacheManager.InvalidateCache();
        }

        /// <summary>
        /// Will get value for a cached entity.
        /// </summary>
        /// <param name="id">The key for which value needs to be returned.</param>
        /// <returns>Value corresponds for the key.</returns>
        public virtual TEntityType GetValue(TKey id)
        {
            // This goes through the manager's retrieve function, not through its loaded list.
            return CacheManager.GetValueByKey(id);
        }
    }
}
