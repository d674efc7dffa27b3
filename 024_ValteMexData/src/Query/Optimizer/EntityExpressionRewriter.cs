/*
 * Rewrites a SWQL expression tree by handing every entity expression it reaches to a
 * caller-supplied function and using the result in its place. A depth budget controls how far the
 * walk enters SELECT statements, and the rest of the traversal comes from the base visitor.
 */
using ValteMex.Data.Query.Swql;
using System;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Optimizer
{
    internal class EntityExpressionRewriter : Swql.ParseTreeDuplicator
    {
        readonly Func<EntityExpression, SwqlExpression> replacementFunc;
        /// <summary>
        /// -1 means no limit, 0 means a SELECT is returned untouched, and a positive value is how
        /// many more nested SELECTs may be entered.
        /// </summary>
        int selectDepthAllowed;

        EntityExpressionRewriter(Func<EntityExpression, SwqlExpression> replacementFunc, int selectDepthAllowed) // use static RewriteExpression instead
        {
            this.replacementFunc = replacementFunc;
            this.selectDepthAllowed = selectDepthAllowed;
        }

        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            return replacementFunc(entityExpression);
        }

        internal override SwqlExpression Visit(SelectStatement statement)
        {
            if (selectDepthAllowed == 0) return statement; // do not go into any more select statements

            if (selectDepthAllowed < 0) return base.Visit(statement); // any number of select statements ok

            // Restored in finally so sibling SELECTs at the same level see the same budget.
            selectDepthAllowed--;
            try
            {
                return base.Visit(statement);
            }
            finally
            {
               selectDepthAllowed++; 
            }
        }

        internal static SwqlExpression RewriteExpression(SwqlExpression expression, Func<EntityExpression, SwqlExpression> replacementFunc, bool goIntoSelects = true)
        {
            if (expression == null) throw new ArgumentNullException("expression");
            if (replacementFunc == null) throw new ArgumentNullException("replacementFunc");

            // With goIntoSelects false, a root SELECT gets budget 1, so its own clauses are
            // rewritten but any subquery inside it is left as is.
            var rewriter = new EntityExpressionRewriter(replacementFunc, goIntoSelects ? -1 : (expression is SelectStatement ? 1 : 0));
            return expression.Accept(rewriter);
        }
    }
}
