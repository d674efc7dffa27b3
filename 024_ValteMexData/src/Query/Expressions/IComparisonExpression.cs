/*
 * Binary node comparing its two operands with the ComparisonKind held in Operator.
 */
namespace ValteMex.Data.Query.Expressions
{
    public interface IComparisonExpression : IBinaryExpression, IExpression
    {
        ComparisonKind Operator { get; }
    }
}
