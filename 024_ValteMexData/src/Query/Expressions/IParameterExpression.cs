/*
 * Query node that stands for a parameter and is identified only by its Name.
 */
namespace ValteMex.Data.Query.Expressions
{
    public interface IParameterExpression : IExpression
    {
        string Name { get; }
    }
}
