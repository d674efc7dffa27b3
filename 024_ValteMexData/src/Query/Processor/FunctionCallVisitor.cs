/*
 * Runs a caller-supplied action on every function call found in an expression tree. Each call is
 * seen before the calls in its own arguments, because the action runs before descending. Find
 * builds a fresh visitor for each use, because the select-tracking flag stays set after the first
 * select.
 */
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using System;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// This class comes in handy where one needs to find and act upon certain <see cref="FunctionCallExpression"/>s.
    /// </summary>
    internal class FunctionCallVisitor : DefaultSwqlExpressionVisitor
    {
        private FunctionCallVisitor(Action<FunctionCallExpression> action, bool traverseIntoSubqueries)
        {
            _action = action;
            _traverseIntoSubqueries = traverseIntoSubqueries;
        }

        public static void Find(Action<FunctionCallExpression> action,
                                SwqlExpression swqlExpression,
                                bool traverseIntoSubqueries)
        {
            ArgumentCheck.NotNull(action, "action");
            ArgumentCheck.NotNull(swqlExpression, "swqlExpression");

            var visitor = new FunctionCallVisitor(action, traverseIntoSubqueries);
            swqlExpression.Accept(visitor);
        }

        internal override void Visit(FunctionCallExpression functionExpression)
        {
            _action(functionExpression);
            base.Visit(functionExpression);
        }

        /// <summary>
        /// The first SelectStatement reached is traversed. Later, nested ones are skipped unless
        /// traverseIntoSubqueries is true.
        /// </summary>
        internal override void Visit(SelectStatement statement)
        {
            if (_processingSelect && !_traverseIntoSubqueries)
            {
                return;
            }

            _processingSelect = true;
            base.Visit(statement);
        }

        private readonly Action<FunctionCallExpression> _action;
        private readonly bool _traverseIntoSubqueries;
        private bool _processingSelect;
    }
}
