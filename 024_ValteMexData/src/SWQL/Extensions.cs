/*
 * Extension on the query AST that reports whether every property an entity reference uses is
 * final; subquery references always pass.
 */
using System.Linq;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.SWQL
{
    static class Extensions
    {
        public static bool AllReferencedPropertiesAreFinal(this EntityRef rootEntity)
        {
            if (rootEntity is SubqueryEntityRef)
                return true;

            // With no referenced properties the entity is reported as not final, and a property
            // ref with a null Property also fails the check.
            if (rootEntity.PropertyRefs.Count <= 0)
                return false;
            return rootEntity.PropertyRefs.All(p => p.Value.Property != null && p.Value.Property.IsFinal);
        }
    }
}
