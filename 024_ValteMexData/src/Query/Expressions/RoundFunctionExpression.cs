/*
 * Rounds a numeric argument to a given number of decimal places and converts the result to the
 * node's target type. The constructor requires the digits expression to have a static type of
 * Byte, Int16 or Int32. Evaluate converts the input to decimal, rounds half away from zero, and
 * hands the decimal to TypeHelper.ChangeType with the target CLR type.
 */
#region Using Directives

using System;
using ValteMex.Data.Utility;

#endregion

namespace ValteMex.Data.Query.Expressions
{
    internal class RoundFunctionExpression : BaseFunctionExpression
    {
        private readonly IExpression inputExpression;
        private readonly IExpression digitsExpression;

        public RoundFunctionExpression(IExpression inputExpression, IExpression digitsExpression, Utility.TypeInformation targetType)
            : base(FunctionExpressionType.Round, targetType, inputExpression, digitsExpression)
        {
            if (inputExpression == null)
                throw new ArgumentNullException("inputExpression");

            if (digitsExpression == null)
                throw new ArgumentNullException("digitsExpression");

            CheckDigitsType(digitsExpression.Type);

            this.inputExpression = inputExpression;
            this.digitsExpression = digitsExpression;
        }

        public override string Name
        {
            get { return "Round"; }
        }

        private static void CheckDigitsType(Utility.TypeInformation type)
        {
            Utility.DataType digitsType = type.DataType;

            if (digitsType != Utility.DataType.Byte
                && digitsType != Utility.DataType.Int16
                && digitsType != Utility.DataType.Int32)
            {
                throw new ArgumentException("Digits argument for function Round must be an integer");
            }
        }

        public override object Evaluate(IToople tuple)
        {
            object inputValue = inputExpression.Evaluate(tuple);
            // A DBNull input returns before the digits argument is evaluated.
            if (inputValue == DBNull.Value)
                return DBNull.Value;

            decimal input = Convert.ToDecimal(inputValue);

            object digitsValue = digitsExpression.Evaluate(tuple);
            if (digitsValue == DBNull.Value)
                return DBNull.Value;

            int digits = Convert.ToInt32(digitsValue);

            // Midpoints round away from zero rather than to even, so 2.345 with 2 digits gives
            // 2.35 and -2.5 with 0 digits gives -3. Math.Round throws ArgumentOutOfRangeException
            // when digits is outside 0 to 28.
            decimal temp = Math.Round(input, digits, MidpointRounding.AwayFromZero);
            return TypeHelper.ChangeType(temp, Type.ClrType);
        }
    }
}
