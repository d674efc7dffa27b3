/*
 * Pattern-match operators for ITextExpression; the second is the negated form of the first.
 */
namespace ValteMex.Data.Query.Expressions
{
    public enum TextOperator
    {
        Like,
        NotLike,
    }
}
