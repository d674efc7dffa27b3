/*
 * Evaluates a binary arithmetic or bitwise operator over two child expressions for one tuple, and
 * returns DBNull when either operand is DBNull. Addition joins two strings or moves a date by a
 * day count, and subtraction moves a left-hand date back. All other numeric work runs in decimal
 * and is then converted to the CLR type this node was built with. ToString picks the operator
 * symbol by enum value, and the Accept methods hand the node to a visitor.
 */
using System;
using System.Globalization;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class ArithmeticExpression : BinaryExpression, IArithmeticExpression
    {
        private readonly Operator op;
        /// <summary>
        /// ToString indexes this array with (int)op, so its order must line up with the Operator
        /// enum's numeric values.
        /// </summary>
        private static readonly char[] operatorsSymbols = new[] { '+', '-', '*', '/', '%', '&', '|' };

        public ArithmeticExpression(Operator op, Expression lhs, Expression rhs, TypeInformation type)
            : base(ExpressionType.Arithmetic, lhs, rhs, type)
        {
            this.op = op;
        }

        public Operator Operator
        {
            get { return this.op; }
        }

        public override object Evaluate(IToople tuple)
        {
            if (tuple == null)
            {
                throw new ArgumentNullException("tuple");
            }

            var lhsValue = this.lhs.Evaluate(tuple);
            var rhsValue = this.rhs.Evaluate(tuple);

            // DBNull propagates before any type dispatch, so none of the conversions below ever
            // receives DBNull.
            if (lhsValue == DBNull.Value || rhsValue == DBNull.Value)
            {
                return DBNull.Value;
            }

            decimal lhsDecimal;
            decimal rhsDecimal;

            switch (this.op)
            {
                case Operator.Add:
                    // Strings are concatenated only when both operand types are String; a string
                    // plus a number falls through to the date checks and then to decimal addition.
                    if (lhs.Type == TypeInformation.String && rhs.Type == TypeInformation.String)
                        return string.Concat(lhsValue, rhsValue);

                    // The day count may be fractional, e.g. a date plus 1.5 adds 36 hours; the
                    // left side is checked before the right.
                    if (lhs.Type == TypeInformation.DateTime) // expr.[datetime]+days
                    {
                        return ((DateTime)TypeHelper.ChangeType(lhsValue, TypeInformation.DateTime))
                            .AddDays(Convert.ToDouble(rhsValue, CultureInfo.InvariantCulture));
                    }

                    if (rhs.Type == TypeInformation.DateTime) // expr.[days]+datetime
                    {
                        return ((DateTime)TypeHelper.ChangeType(rhsValue, TypeInformation.DateTime))
                            .AddDays(Convert.ToDouble(lhsValue, CultureInfo.InvariantCulture));
                    }

                    // Adding in decimal makes 0.1 + 0.2 give exactly 0.3 before the sum is
                    // converted to Type.ClrType.
                    lhsDecimal = Convert.ToDecimal(lhsValue, CultureInfo.InvariantCulture);
                    rhsDecimal = Convert.ToDecimal(rhsValue, CultureInfo.InvariantCulture);
                    return TypeHelper.ChangeType(lhsDecimal + rhsDecimal, Type.ClrType);

                case Operator.Sub:
                    // Only a left-hand date is handled, by negating the day count; a date on the
                    // right falls through to decimal subtraction.
                    if (lhs.Type == TypeInformation.DateTime) // expr.[datetime]-days
                    {
                        return ((DateTime)TypeHelper.ChangeType(lhsValue, TypeInformation.DateTime))
                            .AddDays(-Convert.ToDouble(rhsValue, CultureInfo.InvariantCulture));
                    }

                    lhsDecimal = Convert.ToDecimal(lhsValue, CultureInfo.InvariantCulture);
                    rhsDecimal = Convert.ToDecimal(rhsValue, CultureInfo.InvariantCulture);
                    return TypeHelper.ChangeType(lhsDecimal - rhsDecimal, Type.ClrType);

                case Operator.Mult:
                    lhsDecimal = Convert.ToDecimal(lhsValue, CultureInfo.InvariantCulture);
                    rhsDecimal = Convert.ToDecimal(rhsValue, CultureInfo.InvariantCulture);
                    return TypeHelper.ChangeType(lhsDecimal * rhsDecimal, Type.ClrType);

                case Operator.Div:
                    lhsDecimal = Convert.ToDecimal(lhsValue, CultureInfo.InvariantCulture);
                    rhsDecimal = Convert.ToDecimal(rhsValue, CultureInfo.InvariantCulture);
                    // Decimal division by zero raises DivideByZeroException, which propagates to
                    // the caller.
                    return TypeHelper.ChangeType(lhsDecimal / rhsDecimal, Type.ClrType);

                case Operator.Mod:
                    lhsDecimal = Convert.ToDecimal(lhsValue, CultureInfo.InvariantCulture);
                    rhsDecimal = Convert.ToDecimal(rhsValue, CultureInfo.InvariantCulture);
                    // The decimal remainder keeps the sign of the left operand, e.g. -7 % 3 gives
                    // -1.
                    return TypeHelper.ChangeType(lhsDecimal % rhsDecimal, Type.ClrType);

                case Operator.BitwiseAnd:
                    // Both operands are widened to Int64 with Convert.ToInt64, so fractional
                    // inputs round to even first, e.g. 2.5 becomes 2 and 3.5 becomes 4.
                    return TypeHelper.ChangeType(Convert.ToInt64(lhsValue) & Convert.ToInt64(rhsValue), Type.ClrType);

                case Operator.BitwiseOr:
                    return TypeHelper.ChangeType(Convert.ToInt64(lhsValue) | Convert.ToInt64(rhsValue), Type.ClrType);

                default:
                    // Reached for any Operator value not handled by the cases above.
                    throw new InvalidOperationException("unsupported expression");
            }
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", this.lhs.ToString(), operatorsSymbols[(int)this.op], this.rhs.ToString());
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override T Accept<T>(IQueryExpressionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override void Accept(IQueryExpressionVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
