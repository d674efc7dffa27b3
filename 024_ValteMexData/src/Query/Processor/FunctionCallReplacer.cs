/*
 * Rewrites an expression tree by offering each function call to a caller-supplied function. When
 * that function returns a different object, the call node is replaced by it and its arguments are
 * not visited. When it returns the same node, the call's children are visited as usual.
 * RewriteExpression builds a fresh visitor for each use, because the select-tracking flag stays
 * set after the first select.
 */
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using System;

namespace ValteMex.Data.Query.Processor
{
    using ValteMex.Data.Query.Swql;

    /// <summary>
    /// This class comes in handy where one needs to replace or remove certain <see cref="FunctionCallExpression"/>s.
    /// </summary>
    internal class FunctionCallReplacer : ParseTreeDuplicator
    {
        private FunctionCallReplacer(Func<FunctionCallExpression, SwqlExpression> func, bool traverseIntoSubqueries)
        {
            _func = func;
            _traverseIntoSubqueries = traverseIntoSubqueries;
        }

        internal override SwqlExpression Visit(FunctionCallExpression functionCallExpression)
        {
            SwqlExpression expressionRewite = _func(functionCallExpression);
            // Reference equality decides whether a replacement was made.
            if (!ReferenceEquals(expressionRewite, functionCallExpression))
            {
                return expressionRewite;
            }

            return base.Visit(functionCallExpression);
        }

        /// <summary>
        /// The first SelectStatement reached is traversed. Later ones are returned as they are
        /// unless traverseIntoSubqueries is true.
        /// </summary>
        internal override SwqlExpression Visit(SelectStatement statement)
        {
            if (_processingSelect && !_traverseIntoSubqueries)
            {
                return statement;
            }

            _processingSelect = true;
            return base.Visit(statement);
        }

        internal static SwqlExpression RewriteExpression(
            SwqlExpression expression,
            Func<FunctionCallExpression, SwqlExpression> func,
            bool traverseIntoSubqueries)
        {
            ArgumentCheck.NotNull(expression, "expression");
            ArgumentCheck.NotNull(func, "func");

            var visitor = new FunctionCallReplacer(func, traverseIntoSubqueries);
            return expression.Accept(visitor);
        }

        private readonly Func<FunctionCallExpression, SwqlExpression> _func;
        private readonly bool _traverseIntoSubqueries;
        private bool _processingSelect;
    }
}
