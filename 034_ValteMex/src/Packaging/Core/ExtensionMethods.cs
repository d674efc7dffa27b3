namespace ValteMex.Packaging.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class ExtensionMethods
    {
        /// <summary>
        /// Duplicate selected values collapse using the default comparer for TValue.
        /// </summary>
        public static HashSet<TValue> ToHashSet<T, TValue>(this IEnumerable<T> source, Func<T, TValue> selector)
        {
            return new HashSet<TValue>(source.Select(selector));
        }
    }
}
