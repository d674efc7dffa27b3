/*
 * Flattens a sequence of sequences into one lazily evaluated sequence, concatenating the inner
 * sequences in order.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Packaging.Core.Internal
{
    internal static class EnumerationExtensions
    {
        public static IEnumerable<T> Flatten<T>(this IEnumerable<IEnumerable<T>> self)
        {
            return self.SelectMany(p => p);
        }
    }
}
