/*
 * Implements ArrayContains, which returns Int32 1 when the first argument is an array holding the
 * second argument's value. It returns 0 otherwise, including when either argument is DBNull or the
 * first is not an array.
 */
using System;
using System.Linq;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class ArrayContainsFunctionExpression : BaseFunctionExpression
    {
        public ArrayContainsFunctionExpression(IExpression arrayExpr, IExpression valueExpr)
            : base(FunctionExpressionType.ArrayContains, TypeInformation.Int32, arrayExpr, valueExpr)
        {
        }        

        public override object Evaluate(IToople tuple)
        {
            var array = _argumentExpressions[0].Evaluate(tuple);
            var value = _argumentExpressions[1].Evaluate(tuple);

            if (DBNull.Value.Equals(array) || DBNull.Value.Equals(value))
            {
                return 0;
            }

            if (array.GetType().IsArray == false) return 0;

            // Contains compares boxed elements with object equality, so a boxed Int32 5 does not
            // match a boxed Int64 5.
            if ((array as System.Collections.IEnumerable).Cast<object>().Contains(value))
            {
                return 1;
            }

            return 0;
        }

        public override string Name
        {
            get
            {
                return "ArrayContains";
            }
        }

    }

}
