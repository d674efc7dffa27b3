using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL
{
    /// <summary>
    /// Abstract Syntax Tree node for literal value (number, string)
    /// </summary>
    public interface IConstantExpression : ISwqlExpression
    {
        /// <summary>
        /// Type is the literal's lexical kind. InferredType is the type resolved for it, and Value
        /// holds the literal text as written.
        /// </summary>
        ValueType Type { get; }

        TypeInformation InferredType { get; }

        string Value { get; }
    }
}
