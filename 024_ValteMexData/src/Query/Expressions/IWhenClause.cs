/*
 * Pairs a WHEN condition with its result, and is itself an IExpression so that visitors reach it.
 */
namespace ValteMex.Data.Query.Expressions
{
    public interface IWhenClause
        : IExpression
    {
        IExpression WhenExpression { get; }

        IExpression ResultExpression { get; }
    }
}
