/*
 * Implements ArrayLength, which returns an array's element count as Int32. A DBNull value passes
 * through unchanged, and a non-array value throws ArrayTypeMismatchException.
 */
using System;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class ArrayLengthFunctionExpression : BaseFunctionExpression
    {
        public ArrayLengthFunctionExpression(IExpression arrayExpr)
            : base(FunctionExpressionType.ArrayLength, TypeInformation.Int32, arrayExpr)
        {
        }

        public override string Name
        {
            get
            {
                return "ArrayLength";
            }
        }

        public override object Evaluate(IToople tuple)
        {
            var array = _argumentExpressions[0].Evaluate(tuple);

            if (DBNull.Value.Equals(array))
            {
                return array;
            }

            if (!array.GetType().IsArray)
            {
                throw new ArrayTypeMismatchException();
            }

            // Array.Length counts elements across every dimension, e.g. a 2x3 array gives 6.
            return ((Array)array).Length;
        }
    }
}
