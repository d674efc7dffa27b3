namespace ValteMex.Data.SWQL
{
    /// <summary>
    /// Abstract Syntax Tree node for Aggregate functions
    /// </summary>
    public interface IAggregateExpression : ISwqlExpression
    {
        /// <summary>
        /// Holds the argument as a single expression, which may be a list.
        /// </summary>
        ISwqlExpression Arguments { get; }

        string FunctionName { get; }

        bool IsDistinct { get; }
    }
}
