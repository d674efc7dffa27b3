/*
 * Binary node matching its operands with Like or NotLike.
 */
namespace ValteMex.Data.Query.Expressions
{
    public interface ITextExpression : IBinaryExpression, IExpression
    {
        TextOperator Operator { get; }
    }
}
