/*
 * Query-model aggregate call: which aggregate, whether it is distinct, and its single argument.
 */
namespace ValteMex.Data.Query.Expressions
{
    public interface IAggregateExpression : IExpression
    {
        AggregateType AggregateType { get; }

        bool IsDistinct { get; }

        IExpression Argument { get; }
    }
}
