using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.ServiceDirectory.LocalCache
{
    public static class Extensions
    {
        /// <summary>
        /// Keeps the first item seen for each key and drops later ones; the result is lazy, so
        /// arguments are checked at once but keys are collected during enumeration.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TSelector>(this IEnumerable<T> items, Func<T, TSelector> selector, IEqualityComparer<TSelector> comparer)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));
            if (comparer == null)
                throw new ArgumentNullException(nameof(comparer));
            // The set lives in the closure, so enumerating the result a second time yields
            // nothing, as every key is already recorded.
            HashSet<TSelector> observedKeys = new HashSet<TSelector>(comparer);
            return items.Where<T>(item => observedKeys.Add(selector(item)));
        }
    }
}
