/*
 * Sequence helpers: build a set from projected values, test for no elements, and run an action on
 * each element in order.
 */
namespace ValteMex.Packaging.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class ExtensionMethods
    {
        /// <summary>
        /// Projected duplicates collapse under the default equality comparer of TValue.
        /// </summary>
        public static HashSet<TValue> ToHashSet<T, TValue>(this IEnumerable<T> source, Func<T, TValue> selector)
        {
            return new HashSet<TValue>(source.Select(selector));
        }

        /// <summary>
        /// True when the sequence holds no element.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            // Any stops at the first element, so only one element is ever pulled from the
            // sequence.
            return !source.Any();
        }

        /// <summary>
        /// Runs eagerly, in enumeration order; an exception in the action stops the loop.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
