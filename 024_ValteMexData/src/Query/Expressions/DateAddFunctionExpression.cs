/*
 * Adds a quantity of a date interval to a date, as DateAdd(interval, quantity, date). Both
 * constructors end in the public one. It requires the interval argument to be a string scalar
 * naming a DateInterval member, matched case-insensitively, and stores the parsed member. Evaluate
 * then reads the quantity and date arguments for each tuple and switches on that stored interval.
 */
using System;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class DateAddFunctionExpression : BaseFunctionExpression
    {
        private readonly DateInterval _interval;

        /// <summary>
        /// Turns the enum member back into a string scalar, so this path passes the same parse
        /// check and the first argument holds the interval name just as in a parsed query.
        /// </summary>
        internal DateAddFunctionExpression(DateInterval interval, IExpression quantity, IExpression date)
            : this(new ScalarExpression<string>(interval.ToString(), TypeInformation.String), quantity, date)
        { }

        public DateAddFunctionExpression(IExpression interval, IExpression quantity, IExpression date)
            : base(FunctionExpressionType.DateAdd, TypeInformation.DateTime, interval, quantity, date)
        {
            ArgumentCheck.NotNull(interval, "interval");
            ArgumentCheck.NotNull(quantity, "quantity");
            ArgumentCheck.NotNull(date, "date");

            var intervalAsExpression = interval as ScalarExpression<string>;

            // An interval given as a column, parameter or any other non-string-scalar expression
            // is rejected here, because the switch in Evaluate needs the interval before any row
            // is read.
            if (intervalAsExpression == null || !Enum.TryParse(intervalAsExpression.Value, true, out _interval))
            {
                throw new ArgumentException("Invalid value for interval", "interval");
            }
        }

        public override string Name { get { return "DateAdd"; } }

        public DateInterval DateInterval { get { return _interval; } }

        public override object Evaluate(IToople tuple)
        {
            var quantityObj = _argumentExpressions[1].Evaluate(tuple);
            var dateObj = _argumentExpressions[2].Evaluate(tuple);

            // A DBNull quantity or a DBNull date makes the whole result DBNull.
            if (DBNull.Value.Equals(quantityObj) || DBNull.Value.Equals(dateObj))
            {
                return DBNull.Value;
            }

            DateTime result;

            var qty = (int)TypeHelper.ChangeType(quantityObj, typeof(int));
            var date = (DateTime)TypeHelper.ChangeType(dateObj, typeof(DateTime));
            switch (this.DateInterval)
            {
                case DateInterval.Year:
                    result = date.AddYears(qty);
                    break;
                case DateInterval.Month:
                    result = date.AddMonths(qty);
                    break;
                case DateInterval.Week:
                    // Weeks become days: a quantity of 2 adds 14 days, and a negative quantity
                    // moves the date back.
                    result = date.AddDays(qty * 7);
                    break;
                case DateInterval.Day:
                    result = date.AddDays(qty);
                    break;
                case DateInterval.Hour:
                    result = date.AddHours(qty);
                    break;
                case DateInterval.Minute:
                    result = date.AddMinutes(qty);
                    break;
                case DateInterval.Second:
                    result = date.AddSeconds(qty);
                    break;
                case DateInterval.Millisecond:
                    result = date.AddMilliseconds(qty);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return TypeHelper.ChangeType(result, this.Type.ClrType);
        }
    }
}
