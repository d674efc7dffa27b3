/*
 * Rebuilds SWQL expression trees copy-on-write. Each Visit sends a node's children through
 * InnerVisitor and compares the results with the originals. When nothing changed, the original
 * node is returned, so unchanged subtrees stay shared. Otherwise a new node is built from the new
 * children plus the original's other settings. Constants and entity expressions are treated as
 * leaves and returned as they are, and the second constructor forwards a given visitor to the base
 * class.
 */
namespace ValteMex.Data.Query.Swql
{
    using ValteMex.Data.SWQL;
    using ValteMex.Data.SWQL.AST;

    using System.Collections.Generic;

    internal class ParseTreeDuplicator : ParseTreeDuplicatorNoState
    {
        public ParseTreeDuplicator() : base()
        {
        }

        public ParseTreeDuplicator(ISwqlExpressionVisitorOfT<SwqlExpression> innerVisitor)
            : base(innerVisitor)
        {
        }

        /// <summary>
        /// Compares with ==; a changed expression yields a new column built from the original
        /// column and the new expression.
        /// </summary>
        internal override SwqlExpression Visit(ColumnExpression column)
        {
            SwqlExpression expression = column.Expression.Accept(InnerVisitor);

            if (column.Expression == expression)
                return column;

            return new ColumnExpression(column, expression);
        }

        internal override SwqlExpression Visit(UnaryExpression unary)
        {
            SwqlExpression operand = unary.Expression.Accept(InnerVisitor);

            if (unary.Expression != operand)
                return new UnaryExpression(unary.Operator, operand);

            return unary;
        }

        internal override SwqlExpression Visit(BinaryExpression binary)
        {
            SwqlExpression left = binary.Left.Accept(InnerVisitor);
            SwqlExpression right = binary.Right.Accept(InnerVisitor);

            // A change in either operand triggers the rebuild, and the new node keeps the kind,
            // Negate and ResultType.
            if (binary.Left != left || binary.Right != right)
                return new BinaryExpression(binary.ExpressionKind, left, right, binary.Negate, binary.ResultType);

            return binary;
        }

        internal override SwqlExpression Visit(FunctionCallExpression function)
        {
            bool changed = false;
            // The parameter list is always built, then dropped if every parameter came back as the
            // same object.
            List<SwqlExpression> parameters = new List<SwqlExpression>();
            foreach (SwqlExpression paramExpression in function.Parameters)
            {
                SwqlExpression newParamExpression = paramExpression.Accept(InnerVisitor);
                parameters.Add(newParamExpression);
                changed |= !ReferenceEquals(paramExpression, newParamExpression);
            }
            
            if (!changed)
                return function;

            return new FunctionCallExpression(function.FunctionName, parameters, function.ResultType);
        }

        internal override SwqlExpression Visit(SourceExpression source)
        {
            bool changed = false;
            List<ParameterValueExpression> arguments = null;
            // A null Arguments stays null in any rebuilt node. Each result is cast with as, so a
            // result of another type is stored as null and counts as a change.
            if (source.Arguments != null)
            {
                arguments = new List<ParameterValueExpression>(source.Arguments.Count);
                foreach (ParameterValueExpression argument in source.Arguments)
                {
                    ParameterValueExpression newArgument = argument.Accept(InnerVisitor) as ParameterValueExpression;

                    arguments.Add(newArgument);
                    changed |= !ReferenceEquals(argument, newArgument);
                }
            }

            SwqlExpression expression = source.Expression.Accept(InnerVisitor);
            changed |= !ReferenceEquals(source.Expression, expression);
            
            if (!changed)
                return source;

            // Alias is passed only when defined, and the EntityRef is carried over as it is rather
            // than rebuilt.
            return new SourceExpression(expression,
                              source.AliasDefined ? source.Alias : null,
                              arguments,
                              source.BaseEntityExpansionRequired,
                              source.EntityRef);
        }

        internal override SwqlExpression Visit(ConstantExpression literal)
        {
            return literal;
        }

        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            return entityExpression;
        }

        internal override SwqlExpression Visit(AggregateExpression aggregateExpression)
        {
            // Arguments is a single expression rewritten as a whole; the name, DISTINCT flag and
            // result type carry over.
            SwqlExpression arguments = aggregateExpression.Arguments.Accept(InnerVisitor);
            if (aggregateExpression.Arguments == arguments)
                return aggregateExpression;

            return new AggregateExpression(aggregateExpression.FunctionName, arguments,
                                           aggregateExpression.IsDistinct, aggregateExpression.ResultType);
        }

        internal override SwqlExpression Visit(SearchedCaseExpression searchedCaseExpression)
        {
            bool changed = false;
            // Visit the When Expressions
            List<WhenClause> whenClauses = new List<WhenClause>(searchedCaseExpression.WhenClauses.Count);
            foreach (var originalWhenClause in searchedCaseExpression.WhenClauses)
            {
                // The cast throws if InnerVisitor returns something other than a WhenClause.
                WhenClause newClause = (WhenClause)originalWhenClause.Accept(InnerVisitor);
                whenClauses.Add(newClause);
                changed |= !ReferenceEquals(originalWhenClause, newClause);
            }

            // visit the else expression
            SwqlExpression elseExpression = searchedCaseExpression.ElseExpression == null
                                 ? null
                                 : searchedCaseExpression.ElseExpression.Accept(InnerVisitor);
            // A null else stays null, and ReferenceEquals(null, null) is true, so a missing else
            // never counts as a change.
            changed |= !ReferenceEquals(searchedCaseExpression.ElseExpression, elseExpression);

            if (!changed)
                return searchedCaseExpression;

            return new SearchedCaseExpression(whenClauses, elseExpression, searchedCaseExpression.ResultType);
        }

        internal override SwqlExpression Visit(SimpleCaseExpression simpleCaseExpression)
        {
            bool changed = false;
            // The input expression is visited first, then the when clauses and the else, and any
            // change sets the flag.
            SwqlExpression inputExpression = simpleCaseExpression.InputExpression.Accept(InnerVisitor);
            changed |= !ReferenceEquals(simpleCaseExpression.InputExpression, inputExpression);

            List<WhenClause> whenClauses = new List<WhenClause>(simpleCaseExpression.WhenClauses.Count);
            foreach (var originalWhenClause in simpleCaseExpression.WhenClauses)
            {
                WhenClause newClause = (WhenClause)originalWhenClause.Accept(InnerVisitor);
                whenClauses.Add(newClause);
                changed |= !ReferenceEquals(originalWhenClause, newClause);
            }

            // visit the else expression
            SwqlExpression elseExpression = simpleCaseExpression.ElseExpression == null
                                 ? null
                                 : simpleCaseExpression.ElseExpression.Accept(InnerVisitor);
            changed |= !ReferenceEquals(simpleCaseExpression.ElseExpression, elseExpression);

            if (!changed)
                return simpleCaseExpression;

            return new SimpleCaseExpression(inputExpression, whenClauses, elseExpression, simpleCaseExpression.ResultType);
        }

        internal override SwqlExpression Visit(WhenClause whenClause)
        {
            SwqlExpression newWhenExpression = whenClause.WhenExpression.Accept(InnerVisitor);
            SwqlExpression newResultExpression = whenClause.ResultExpression.Accept(InnerVisitor);

            // && binds tighter than ||, so the original clause comes back in two cases. One is if
            // either new part is null, which also discards the other part's rewrite. The other is
            // if both parts are unchanged.
            if (newWhenExpression == null || newResultExpression == null ||
                ReferenceEquals(whenClause.WhenExpression, newWhenExpression) &&
                ReferenceEquals(whenClause.ResultExpression, newResultExpression))
            {
                return whenClause;
            }

            return new WhenClause(newWhenExpression, newResultExpression, whenClause.ResultType);
        }
    }
}
