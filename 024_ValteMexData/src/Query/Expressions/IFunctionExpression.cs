/*
 * Function call node: a name, a FunctionExpressionType tag, and the argument expressions as an
 * ordered sequence.
 */
using System.Collections.Generic;

namespace ValteMex.Data.Query.Expressions
{
    public interface IFunctionExpression : IExpression
    {
        string Name { get; }

        FunctionExpressionType FunctionType { get; }

        IEnumerable<IExpression> ArgumentExpressions { get; }
    }
}
