using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Caching;

/// <summary>
/// TEntityType is covariant and TKey is contravariant, so a cache of a derived entity can be used
/// wherever a cache of its base type is expected.
/// </summary>
public interface ICache<out TEntityType, in TKey> where TEntityType : class, new()
{
	/// <summary>
	/// Gets whole cache collection
	/// </summary>
	IEnumerable<TEntityType> CacheStore { get; }

	/// <summary>
	/// Gets value by given key
	/// </summary>
	/// <param name="id">Entity ID</param>
	/// <returns>Entity object which is retrieved from cache</returns>
	TEntityType GetValueByKey(TKey id);

	/// <summary>
	/// Invalidate the cache
	/// </summary>
	void InvalidateCache();
}
