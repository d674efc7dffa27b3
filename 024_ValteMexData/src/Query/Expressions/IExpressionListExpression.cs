/*
 * Query node holding an ordered sequence of expressions, such as the values of an IN list.
 */
using System.Collections.Generic;

namespace ValteMex.Data.Query.Expressions
{
    public interface IExpressionListExpression : IExpression
    {
        IEnumerable<IExpression> Expressions { get; }
    }
}
