/*
 * Abstract base through which return-clause nodes pass their expression kind upward.
 */
namespace ValteMex.Data.SWQL.AST
{
    internal abstract class ReturnClause : SwqlExpression, IReturnClause
    {
        protected ReturnClause(ExpressionKind type)
            : base(type)
        {
        }
    }
}
