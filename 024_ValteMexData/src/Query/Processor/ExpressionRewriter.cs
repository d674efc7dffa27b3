/*
 * Rewrites a SWQL expression tree by walking it with a visitor derived from ParseTreeDuplicator,
 * swapping each entity expression whose property reference appears in an alias map for a new
 * expression built from the mapped target. RewriteExpression checks its arguments, builds the
 * visitor and starts the walk.
 */
using ValteMex.Data.Query.Swql;
using System;
using System.Collections.Generic;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Processor
{
    internal class ExpressionRewriter : Swql.ParseTreeDuplicator
    {
        private readonly Dictionary<PropertyRef, EntityExpression> propertyAliases;

        /// <summary>
        /// Private, so instances come only from RewriteExpression, which has already rejected a
        /// null map.
        /// </summary>
        private ExpressionRewriter(Dictionary<PropertyRef, EntityExpression> propertyAliases)
        {
            this.propertyAliases = propertyAliases;
        }

        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            EntityExpression processed;
            // The null check matters because Dictionary.TryGetValue throws on a null key.
            if (entityExpression.PropertyRef != null && this.propertyAliases.TryGetValue(entityExpression.PropertyRef, out processed))
            {
                // The matched node's own children are not visited; only the mapped expression is
                // carried into the result.
                return new EntityExpression(processed, null, null, null, default(TypeInformation));
            }
            
            return base.Visit(entityExpression);
        }

        internal static SwqlExpression RewriteExpression(SwqlExpression expression, Dictionary<PropertyRef, EntityExpression> propertyAliases)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }

            if (propertyAliases == null)
            {
                throw new ArgumentNullException(nameof(propertyAliases));
            }

            var rewriter = new ExpressionRewriter(propertyAliases);
            // Accept dispatches each node to the matching Visit overload.
            return expression.Accept<SwqlExpression>(rewriter);
        }
    }
}
