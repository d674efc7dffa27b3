/*
 * Compares two dictionaries by content. The same reference or two nulls count as equal, and one
 * null or differing counts as unequal. Otherwise every key of x must be found in y, by y's own key
 * comparer, with a value equal under the given or default comparer.
 */
using System.Collections.Generic;

namespace ValteMex.Netflow.Utils
{
	public static class DictionaryExtension
	{
		public static bool CompareDictionaries<TKey, TValue>(this IDictionary<TKey, TValue> x, IDictionary<TKey, TValue> y, IEqualityComparer<TValue> valueComparer = null)
		{
			if (x == y)
			{
				return true;
			}
			if (x == null || y == null || x.Keys.Count != y.Keys.Count)
			{
				return false;
			}
			IEqualityComparer<TValue> equalityComparer = valueComparer ?? EqualityComparer<TValue>.Default;
			foreach (KeyValuePair<TKey, TValue> item in x)
			{
				if (!y.TryGetValue(item.Key, out var value) || !equalityComparer.Equals(item.Value, value))
				{
					return false;
				}
			}
			return true;
		}
	}
}
