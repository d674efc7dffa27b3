/*
 * Adds an input expression to the searched CASE shape, so every simple CASE also satisfies
 * ISearchedCaseExpression.
 */
namespace ValteMex.Data.Query.Expressions
{
    public interface ISimpleCaseExpression : ISearchedCaseExpression, IExpression
    {
        IExpression InputExpression { get; }
    }
}
