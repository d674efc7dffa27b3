/*
 * MatchesIdentity reports whether a sequence holds an element equal to the item by IEquatable.
 * Null arguments throw, and an empty sequence gives false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Licensing
{
    internal static class EqualityExtensions
    {
        public static bool MatchesIdentity<T>(this T item, IEnumerable<T> items) where T : IEquatable<T>
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            return items.Any(x => x.Equals(item));
        }
    }
}
