using System.Collections.Generic;

namespace ValteMex.Data.SWQL
{
    /// <summary>
    /// Abstract Syntax Tree node for Function Calls
    /// </summary>
    public interface IFunctionCallExpression : ISwqlExpression
    {
        /// <summary>
        /// Name and parameters as written. Names are not resolved at this stage.
        /// </summary>
        string FunctionName { get; }

        IEnumerable<ISwqlExpression> Parameters { get; }
    }
}
