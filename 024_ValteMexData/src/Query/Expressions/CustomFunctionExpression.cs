using ValteMex.Data.Query.Visitors;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    /// <summary>
    /// Forwards evaluation and naming to the wrapped function expression.
    /// </summary>
    internal class CustomFunctionExpression: BaseFunctionExpression
    {
        private readonly IFunctionExpression _expr;

        public override object Evaluate(IToople tuple)
        {
            return _expr.Evaluate(tuple);
        }

        public override string Name
        {
            get { return _expr.Name; }
        }
    }
}
