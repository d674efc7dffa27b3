/*
 * Adds a search up a schema element's chain of parents for the nearest ancestor of a given type.
 */
using System;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Provides extension methods useful for <see cref="SchemaElement"/> instances.
    /// </summary>
    public static class SchemaElementUtils
    {
        internal static bool TryFindAncestorOfType<T>(this SchemaElement source, out T ancestor)
            where T : SchemaElement
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            ancestor = null;
            // Starts at Parent, so source itself never matches. It stops at the first, nearest
            // match and leaves ancestor null when there is none.
            for (var element = source.Parent; element != null; element = element.Parent)
            {
                if (element is T)
                {
                    ancestor = (T)element;
                    return true;
                }
            }
            return false;
        }
    }
}
