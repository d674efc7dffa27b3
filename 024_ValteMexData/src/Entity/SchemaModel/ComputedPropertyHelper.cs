/*
 * Parses a computed-property expression string as a SWQL logical expression and then walks the
 * result with a validator visitor that checks it against computed-property constraints. The
 * validator reports query parameters, subqueries and aggregate functions by passing a short phrase
 * to the error handler. It does not throw on its own, so Parse returns the parsed expression even
 * after errors have been reported. Any other node type is handled by DefaultSwqlExpressionVisitor.
 */
using System;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Contains methods to help parse and verify computed properties expressions
    /// </summary>
    internal class ComputedPropertyHelper
    {
        public static ISwqlExpression Parse(string expressionString, Action<string> errorHandler)
        {
            ISwqlExpression expression = ((ISwqlParser)new SWQLParser()).ParseLogicalExpression(expressionString);
            ComputedPropertyExpressionValidator validator = new ComputedPropertyExpressionValidator(errorHandler);
            expression.Accept(validator);
            return expression;
        }

        /// <summary>
        /// Visits and traverses computed expression verifying it against the set of constraints of being a computed
        /// property expression.
        /// </summary>
        private class ComputedPropertyExpressionValidator : DefaultSwqlExpressionVisitor
        {
            private readonly Action<string> _errorHandler;

            public ComputedPropertyExpressionValidator(Action<string> errorHandler)
            {
                _errorHandler = errorHandler;
            }

            internal override void Visit(ParameterExpression parameter)
            {
                CantUse("a query parameter");
            }

            internal override void Visit(SelectStatement statement)
            {
                CantUse("a subquery");
            }

            internal override void Visit(AggregateExpression aggregateExpression)
            {
                CantUse("an aggregate function");
            }

            /// <summary>
            /// Only the phrase naming the construct, such as "a subquery", is passed, and the
            /// handler builds the full message from it.
            /// </summary>
            private void CantUse(string construct)
            {
                _errorHandler.Invoke(construct);
            }
        }
    }
}
