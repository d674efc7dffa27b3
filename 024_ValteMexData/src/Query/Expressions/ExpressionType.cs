/*
 * Values returned by IExpression.ExpressionType, so code can branch on a node's kind without type
 * tests. Most values share a name with an expression interface in this namespace.
 */
namespace ValteMex.Data.Query.Expressions
{
    public enum ExpressionType
    {
        ExpressionList,
        FunctionCall,
        Unary,
        SearchCase,
        Arithmetic,
        Comparison,
        Aggregate,
        Text,
        IsA,
        Logical,
        Column,
        Scalar,
        Parameter,
        Null,
        Field,
        When,
    }
}
