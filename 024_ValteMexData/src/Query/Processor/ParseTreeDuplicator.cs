/*
 * Copies a SWQL parse tree node by node: each Visit rebuilds its node from the copies of its
 * children, reached through Accept, and carries over ResultType. Binding values such as
 * PropertyRef, NavigationPropertyRef and EntityRef are assigned from the old node rather than
 * visited. Subclasses override single Visit methods and call back here for the plain copy, so any
 * node a subclass returns flows into the parent being rebuilt.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Visits each node in the current <see cref="SwqlExpression"/> object and returns a new instance of that expression
    /// being visited.
    /// </summary>
    class ParseTreeDuplicator : ParseTreeDuplicatorNoState
    {
        #region ParseTreeDuplicatorNoState Members

        public override SwqlExpression Visit(ColumnExpression column)
        {
            // Null is passed when no alias was written, so a copy states an alias only where the
            // original did.
            var newColumn = new ColumnExpression(column.Expression.Accept(this), column.AliasDefined ? column.Alias : null);
            
            // The "*" in a "SELECT *" is not a real EntityExpression, and thus has no PropertyRef.
      if (newColumn.Expression.ExpressionKind == ExpressionKind.Entity)
      {
        // The binding is copied only when the copied expression is an entity expression.
        newColumn.PropertyRef = column.PropertyRef;
      }

            // XmlPath is carried over along with the result type, so output shaping set on the
            // original column survives the copy.
            newColumn.ResultType = column.ResultType;
            newColumn.XmlPath = column.XmlPath;
            return newColumn;
        }

        public override SwqlExpression Visit(UnaryExpression unary)
        {
            // The operand is copied before the new node is built, so the new node refers only to
            // the copied subtree.
            var newExpression = unary.Expression.Accept(this);
            return new UnaryExpression(unary.Operator, newExpression) { ResultType = unary.ResultType };
        }

        public override SwqlExpression Visit(BinaryExpression binary)
        {
            // The left side is copied before the right, and the original ExpressionKind is kept as
            // the operator.
            var newLeft = binary.Left.Accept(this);
            var newRight = binary.Right.Accept(this);
            return new BinaryExpression(binary.ExpressionKind, newLeft, newRight) { ResultType = binary.ResultType};
        }

        public override SwqlExpression Visit(FunctionCallExpression function)
        {
            // Parameters are copied in order, keeping their positions in the call.
            var newParameters = new List<SwqlExpression>();
            foreach (var parm in function.Parameters)
            {
                newParameters.Add(parm.Accept(this));
            }

            return new FunctionCallExpression(function.FunctionName, newParameters) { ResultType = function.ResultType};
        }

        public override SwqlExpression Visit(SourceExpression source)
        {
            // A null argument list stays null; an argument whose copy is not a
            // ParameterValueExpression becomes a null entry through the as cast.
            var arguments = source.Arguments != null ?
                source.Arguments.Select(arg => arg.Accept(this) as ParameterValueExpression).ToList() : 
                null;

            // The source expression is copied, while the entity binding and the expansion flag are
            // taken from the original as they are.
            return new SourceExpression(source.Expression.Accept(this),
                                        source.AliasDefined ? source.Alias : null,
                                        arguments) 
            { 
                EntityRef = source.EntityRef,
                BaseEntityExpansionRequired = source.BaseEntityExpansionRequired 
            };
        }

        public override SwqlExpression Visit(ConstantExpression literal)
        {
            // Both the literal's type and its value are passed on unchanged.
            return new ConstantExpression(literal.Type, literal.Value) { ResultType = literal.ResultType };
        }

        public override SwqlExpression Visit(EntityExpression entityExpression)
        {
            // The copy is rebuilt from FullName alone and has no children to visit; the expander
            // in this folder casts this result back to EntityExpression.
            return new EntityExpression(entityExpression.FullName) 
            { 
                PropertyRef = entityExpression.PropertyRef, 
                NavigationPropertyRef = entityExpression.NavigationPropertyRef, 
                ResultType = entityExpression.ResultType
            };
        }

        public override SwqlExpression Visit(AggregateExpression aggregateExpression)
        {
            // The whole argument expression is copied as one node, and the distinct flag is kept.
            return new AggregateExpression(aggregateExpression.FunctionName,
                                            aggregateExpression.Arguments.Accept(this),
                                            aggregateExpression.IsDistinct)
            { ResultType = aggregateExpression.ResultType };
        }

        #endregion

        #region Case expressions

        public override SwqlExpression Visit(SearchedCaseExpression searchedCaseExpression)
        {
            // Each copied clause must still be a WhenClause, or Cast throws InvalidCastException.
            var whenClauses = searchedCaseExpression.WhenClauses
                .Select(when => when.Accept(this))
                .Cast<WhenClause>()
                .ToList();

            // A missing ELSE stays null instead of being visited.
            var elseExpression = searchedCaseExpression.ElseExpression == null 
                ? null 
                : searchedCaseExpression.ElseExpression.Accept(this);

            return new SearchedCaseExpression(whenClauses, elseExpression) { ResultType = searchedCaseExpression.ResultType };
        }

        public override SwqlExpression Visit(SimpleCaseExpression simpleCaseExpression)
        {
            // The input expression is copied before the when clauses, which keep their order.
            var inputExpression = simpleCaseExpression.InputExpression.Accept(this);

            var whenClauses = simpleCaseExpression.WhenClauses
                .Select(when => when.Accept(this))
                .Cast<WhenClause>()
                .ToList();

            var elseExpression = simpleCaseExpression.ElseExpression == null
                ? null
                : simpleCaseExpression.ElseExpression.Accept(this);

            return new SimpleCaseExpression(inputExpression, whenClauses, elseExpression) { ResultType = simpleCaseExpression.ResultType };
        }

        public override SwqlExpression Visit(WhenClause whenClause)
        {
            // The condition is copied before the result expression.
            return new WhenClause(whenClause.WhenExpression.Accept(this), whenClause.ResultExpression.Accept(this)) { ResultType = whenClause.ResultType };
        }

        #endregion
    }
}
