/*
 * Wraps an IFunctionExpression so it can sit in the tree as a Custom function: its result type,
 * arguments, Evaluate and Name all come from the wrapped object.
 */
using System.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class CustomFunctionExpression: BaseFunctionExpression
    {
        private readonly IFunctionExpression _expr;

        public CustomFunctionExpression(IFunctionExpression expr)
            : base(FunctionExpressionType.Custom, expr.Type, expr.ArgumentExpressions.ToArray())
        {
            _expr = expr;
        }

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
