/*
 * Copies an expression tree, replacing each entity expression whose entity name is the alias of a
 * subquery in the FROM clause of statement with a copy of the column expression at the same
 * position in targetStatement's select list. Entity expressions that match no subquery column are
 * copied by the base duplicator.
 */
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    internal class SubqueryReferenceUnwrapper : ParseTreeDuplicator
    {
        private static readonly ParseTreeDuplicator myDuplicator = new ParseTreeDuplicator();
        private readonly SelectStatement statement;
        private readonly SelectStatement targetStatement;

        public SubqueryReferenceUnwrapper(SelectStatement statement, SelectStatement targetStatement)
        {
            this.statement = statement;
            this.targetStatement = targetStatement;
        }

        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            return TranslateReference(entityExpression.QualifiedEntity.FullName, entityExpression) ?? base.Visit(entityExpression);
        }

        private SwqlExpression TranslateReference(string entity, EntityExpression expression)
        {
            var subqueryForEntityRef = ((IAliasedExpression)statement.FromClause.GetSourceForAlias(entity))?.Expression as SelectStatement;
            if (subqueryForEntityRef != null)
            {
                // The column is looked up first by the alias of the expression's property ref,
                // then by its member name.
                var ordinal = subqueryForEntityRef.SelectClause.IndexOf(expression.PropertyRef.Alias);
                if (ordinal < 0)
                {
                    ordinal = subqueryForEntityRef.SelectClause.IndexOf(expression.Member);
                }

                if (ordinal >= 0)
                {
                    // Ordinals carry over by position, so targetStatement needs at least as many
                    // columns as the subquery.
                    var newExpression = targetStatement.SelectClause.Columns[ordinal].Expression;

                    return newExpression.Accept(myDuplicator);
                }
            }

            return null;
        }
    }
}
