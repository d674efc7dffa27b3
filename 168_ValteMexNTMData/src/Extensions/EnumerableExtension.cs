using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.NTM.Data.Extensions
{
	public static class EnumerableExtension
	{
		public static IEnumerable<TSource> DistinctBy<TSource, TKey>
			(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
		{
			// Each enumeration starts with its own empty set of keys; the first element with each
			// key is the one kept.
			HashSet<TKey> knownKeys = new HashSet<TKey>();
			foreach (TSource element in source)
				if (knownKeys.Add(keySelector(element)))
					yield return element;
		}
	}
}
