/*
 * Adds a DistinctBy that yields the items of a sequence in their original order, keeping only the
 * first item for each key the selector gives, with keys compared by the supplied comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.ServiceDirectory.LocalCache
{
    public static class Extensions
    {
        /// <summary>
        /// The null checks run when DistinctBy is called, not at first enumeration, because the
        /// lazy loop sits in a separate iterator method.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TSelector>(this IEnumerable<T> items, Func<T, TSelector> selector, IEqualityComparer<TSelector> comparer)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));
            if (comparer == null)
                throw new ArgumentNullException(nameof(comparer));
            // Each enumeration of the result starts with its own empty set of keys.
            return DistinctByIterator(items, selector, comparer);
        }

        private static IEnumerable<T> DistinctByIterator<T, TSelector>(IEnumerable<T> items, Func<T, TSelector> selector, IEqualityComparer<TSelector> comparer)
        {
            HashSet<TSelector> observedKeys = new HashSet<TSelector>(comparer);
            foreach (T item in items)
            {
                // HashSet.Add returns false for a key already seen. Example: "ab", "ac", "b" keyed
                // by first letter yield "ab" and "b".
                if (observedKeys.Add(selector(item)))
                    yield return item;
            }
        }
    }
}
