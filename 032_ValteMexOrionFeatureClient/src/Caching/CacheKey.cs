/*
 * Pairs a feature context with an arbitrary key object for use as a cache key; equality requires
 * equal contexts, compared case-insensitively by user, and keys equal under object.Equals.
 */
using System;
using ValteMex.Orion.Feature.Client.Context;

namespace ValteMex.Orion.Feature.Client.Caching
{
	internal readonly struct CacheKey : IEquatable<CacheKey>
	{
		public CacheKey(FeatureContext context, object key)
		{
			Context = context;
			Key = key;
		}

		public FeatureContext Context { get; }

		public object Key { get; }

		#region Equality members

		public bool Equals(CacheKey other)
		{
			return Context.Equals(other.Context) && Equals(Key, other.Key);
		}

		public override bool Equals(object obj)
		{
			return obj is CacheKey key && Equals(key);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// A null Key contributes 0, consistent with Equals treating two null keys as
				// equal.
				return (Context.GetHashCode() * 397) ^ (Key?.GetHashCode() ?? 0);
			}
		}

		public static bool operator ==(CacheKey left, CacheKey right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(CacheKey left, CacheKey right)
		{
			return !left.Equals(right);
		}

		#endregion
	}
}
