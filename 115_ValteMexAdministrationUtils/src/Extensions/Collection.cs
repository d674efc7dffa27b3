/*
 * Returns one shared zero-length array per element type T, typed as a read-only collection, so
 * every call for the same T gets the same instance.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Utils.Extensions
{
    public static class Collection
    {
        public static IReadOnlyCollection<T> EmptyReadOnlyCollection<T>()
        {
            return EmptyCollection<T>.Instance;
        }
    }

    public static class EmptyCollection<TElement>
    {
        public static readonly TElement[] Instance = new TElement[0];
    }
}
