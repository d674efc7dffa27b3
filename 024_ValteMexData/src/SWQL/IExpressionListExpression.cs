using System.Collections.Generic;

namespace ValteMex.Data.SWQL
{
    /// <summary>
    /// Abstract Syntax Tree node for Expression List. For example, SELECT blah FROM SELECT xxx IN (15,16,17)
    /// </summary>
    public interface IExpressionListExpression : ISwqlExpression
    {
        /// <summary>
        /// Items in order, as written in the query.
        /// </summary>
        IEnumerable<ISwqlExpression> Expressions { get; }
    }
}
