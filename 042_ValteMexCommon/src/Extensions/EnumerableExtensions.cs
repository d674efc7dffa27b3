using System;
using System.Collections.Generic;

namespace ValteMex.Common.Extensions
{
    /// <summary>
    /// Runs an action on each item of a sequence, in order.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static void Iterate<T>(this IEnumerable<T> items, Action<T> action)
        {
            if (items == null) throw new ArgumentNullException(nameof(items));
            if (action == null) throw new ArgumentNullException(nameof(action));

            foreach (var item in items)
                action(item);
        }
    }
}
