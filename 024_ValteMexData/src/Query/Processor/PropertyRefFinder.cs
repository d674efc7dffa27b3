/*
 * Walks an SWQL expression tree and collects the property references held by its entity
 * expressions, each one once, in the order first reached.
 */
using System.Collections.Generic;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    internal class PropertyRefFinder : DefaultSwqlExpressionVisitor
    {
        private readonly List<PropertyRef> found = new List<PropertyRef>();

        internal static List<PropertyRef> FindPropertyRefs(SwqlExpression scope)
        {
            var visitor = new PropertyRefFinder();
            scope.Accept(visitor);
            return visitor.found;
        }

        internal override void Visit(EntityExpression entity)
        {
            var pr = entity.PropertyRef;

            // Entities without a property reference are skipped, and List.Contains equality drops
            // repeats.
            if (pr != null && !this.found.Contains(pr))
            {
                this.found.Add(pr);
            }
        }
    }
}
