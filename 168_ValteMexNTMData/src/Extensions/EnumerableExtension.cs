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
			// The set is shared by the lazy query and is never reset. If the result is enumerated
			// a second time, it yields nothing, because every key is already known. The first
			// element with each key is the one kept.
			HashSet<TKey> knownKeys = new HashSet<TKey>();
			return source.Where(element => knownKeys.Add(keySelector(element)));
		}
	}
}
