/*
 * Walks a SWQL expression tree and records the full name of the first entity used as a source,
 * searching select subqueries as well. TryFind reports success only when a non-empty name was
 * captured.
 */
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Get first entity used in SWQL from table or joins
    /// </summary>
    internal class FindFirstEntity : QueryVisitor
    {
        public bool TryFind(SwqlExpression swql, out string entity)
        {
            Visit(swql);
            entity = _entityType;
            return !string.IsNullOrEmpty(_entityType);
        }

        /// <summary>
        /// An entity source sets the name directly. A select source is visited as a subquery and
        /// stops here only if that visit captured a name; otherwise the base visitor handles the
        /// source.
        /// </summary>
        protected override bool Visit(SourceExpression identifier)
        {
            if (identifier.Expression.ExpressionKind == ExpressionKind.Entity)
            {
                _entityType = ((EntityExpression)identifier.Expression).FullName;
                return false; // found
            }
            if (identifier.Expression.ExpressionKind == ExpressionKind.Select)
            {
                Visit(identifier.Expression);
                if (!string.IsNullOrEmpty(_entityType)) // found in subquery
                {
                    return false;
                }
            }
            return base.Visit(identifier);
        }

        /// <summary>
        /// Starts empty, so TryFind returns false when no entity source is reached.
        /// </summary>
        private string _entityType = string.Empty;
    }
}
