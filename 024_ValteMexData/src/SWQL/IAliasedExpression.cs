/*
 * SWQL node wrapping an expression with an alias; AliasDefined tells whether an alias was given.
 */
namespace ValteMex.Data.SWQL
{
    public interface IAliasedExpression : ISwqlExpression
    {
        string Alias { get; }

        bool AliasDefined { get; }

        ISwqlExpression Expression { get; }
    }
}
