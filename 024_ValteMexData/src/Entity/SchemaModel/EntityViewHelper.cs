/*
 * Parses an entity view's SWQL query, reports each query parameter in it through the caller's
 * error handler, and returns the first select statement.
 */
using System;
using System.Linq;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class EntityViewHelper
    {
        public static ISelectStatement Parse(string queryString, Action<string> errorHandler)
        {
            ISwqlParser swqlParser = new SWQLParser();
            var queryExpr = swqlParser.Parse(queryString);
            var validator = new EntityViewQueryValidator(errorHandler);
            queryExpr.Accept(validator);
            // Errors go only to the handler, so the statement is returned even when parameters
            // were found. First throws if the query has no select statement.
            return queryExpr.SelectStatements.First();
        }

        internal class EntityViewQueryValidator : DefaultSwqlExpressionVisitor
        {
            private readonly Action<string> _errorHandler;

            public EntityViewQueryValidator(Action<string> errorHandler)
            {
                _errorHandler = errorHandler;
            }

            private void CantUse(string construct)
            {
                _errorHandler(construct);
            }

            internal override void Visit(ParameterExpression parameter)
            {
                CantUse("a query parameter");
            }
        }
    }
}
