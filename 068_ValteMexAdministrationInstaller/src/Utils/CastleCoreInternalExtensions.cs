// Stands in for the public IsNullOrEmpty extension that Castle.Core 4 kept in Castle.Core.Internal
// (Castle.Core 5, the tree's one version, no longer exposes it); the callers import that namespace.
namespace Castle.Core.Internal
{
    using System.Collections;

    internal static class CollectionExtensions
    {
        public static bool IsNullOrEmpty(this IEnumerable @this)
        {
            return @this == null || !@this.GetEnumerator().MoveNext();
        }
    }
}
