/*
 * Converts its single argument through TypeHelper.ChangeType to the CLR type of its declared
 * DateTime result type, and passes DBNull through unchanged.
 */
using System;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class DateTimeFunctionExpression : BaseFunctionExpression
    {
        public DateTimeFunctionExpression(IExpression inputValue) : base(FunctionExpressionType.DateTime, TypeInformation.DateTime, inputValue)
        {
        }

        public override object Evaluate(IToople tuple)
        {
            var obj = _argumentExpressions[0].Evaluate(tuple);

            if (DBNull.Value.Equals(obj))
            {
                return DBNull.Value;
            }
            return TypeHelper.ChangeType(obj, Type.ClrType);
        }

        public override string Name { get { return "DateTime"; } }
    }
}
