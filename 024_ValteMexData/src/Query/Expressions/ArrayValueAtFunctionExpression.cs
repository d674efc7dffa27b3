/*
 * Implements ArrayValueAt, which reads one element of an array at a zero-based index. The result
 * type is built from the target type's DataType with false as the second TypeInformation argument.
 * A DBNull array or index is returned as it is.
 */
using System;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class ArrayValueAtFunctionExpression : BaseFunctionExpression
    {
        public ArrayValueAtFunctionExpression(IExpression arrayExpr, IExpression indexExpr, TypeInformation targetType)
            : base(FunctionExpressionType.ArrayValueAt, new TypeInformation(targetType.DataType, false), arrayExpr, indexExpr)
        {
            if (indexExpr == null)
            {
                throw new ArgumentNullException("indexExpr");
            }
        }

        public override object Evaluate(IToople tuple)
        {
            var array = this._argumentExpressions[0].Evaluate(tuple);
            var index = this._argumentExpressions[1].Evaluate(tuple);

            if (DBNull.Value.Equals(array))
            {
                return array;
            }
            if (DBNull.Value.Equals(index))
            {
                return index;
            }
            if (!array.GetType().IsArray)
            {
                throw new ArrayTypeMismatchException();
            }
            // Convert.ToInt32 rounds fractional indexes to even, e.g. 1.5 becomes 2. GetValue
            // throws IndexOutOfRangeException outside 0..Length-1, and ArgumentException on a
            // multi-dimensional array.
            var intIndex = Convert.ToInt32(index);

            return ((Array)array).GetValue(intIndex);
        }

        public override string Name
        {
            get
            {
                return "ArrayValueAt";
            }
        }
    }
}
