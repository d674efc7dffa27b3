/*
 * Computes the difference between two dates in a chosen interval, as DateDiff(interval, date1,
 * date2); the result is positive when date2 is later. The internal constructor takes the interval
 * as an enum and stores it directly, while the public one parses it case-insensitively from a
 * string scalar. Both put the interval expression at argument 0, so Evaluate reads the dates from
 * arguments 1 and 2. The double result is converted to the declared Int32 type at the end.
 */
using System;
using System.Globalization;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class DateDiffFunctionExpression : BaseFunctionExpression
    {
        private readonly DateInterval _interval;

        internal DateDiffFunctionExpression(DateInterval interval, IExpression date1, IExpression date2)
            : base(FunctionExpressionType.DateDiff, TypeInformation.Int32, new ScalarExpression<string>(interval.ToString(), TypeInformation.String), date1, date2)
        {
            ArgumentCheck.NotNull(date1, "date1");
            ArgumentCheck.NotNull(date2, "date2");

            _interval = interval;
        }

        public DateDiffFunctionExpression(IExpression interval, IExpression date1, IExpression date2)
            : base(FunctionExpressionType.DateDiff, TypeInformation.Int32, interval, date1, date2)
        {
            ArgumentCheck.NotNull(interval, "interval");
            ArgumentCheck.NotNull(date1, "date1");
            ArgumentCheck.NotNull(date2, "date2");

            var intervalAsExpression = interval as ScalarExpression<string>;

            // Only a string scalar naming a DateInterval member passes; any other kind of
            // expression throws, so the interval is fixed when the query is built.
            if ((intervalAsExpression == null) || !Enum.TryParse(intervalAsExpression.Value, true, out _interval))
            {
                throw new ArgumentException("Invalid value for interval", "interval");
            }
        }

        public override string Name { get { return "DateDiff"; } }

        public DateInterval DateInterval { get { return _interval; } }

        public override object Evaluate(IToople tuple)
        {
            var date1Obj = _argumentExpressions[1].Evaluate(tuple);
            var date2Obj = _argumentExpressions[2].Evaluate(tuple);

            if (DBNull.Value.Equals(date1Obj) || DBNull.Value.Equals(date2Obj))
            {
                return DBNull.Value;
            }

            double result;

            var startDate = (DateTime)TypeHelper.ChangeType(date1Obj, typeof(DateTime));
            var endDate = (DateTime)TypeHelper.ChangeType(date2Obj, typeof(DateTime));
            switch (this.DateInterval)
            {
                case DateInterval.Year:
                    // Year and Month count calendar boundaries, not elapsed time: 2020-12-31 to
                    // 2021-01-01 gives 1 year, and 2020-11-15 to 2021-02-01 gives 2 - 11 + 12 * 1
                    // = 3 months.
                    result = endDate.Year - startDate.Year;
                    break;
                case DateInterval.Month:
                    result = endDate.Month - startDate.Month + 12 * (endDate.Year - startDate.Year);
                    break;
                case DateInterval.Week:
                    // Both dates are walked back to the start of their week, as the current
                    // culture defines it, so the count follows week boundaries instead of elapsed
                    // days, and the result depends on the thread culture.
                    var firstDayOfWeek = System.Globalization.DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;
                    while (endDate.DayOfWeek != firstDayOfWeek) endDate = endDate.AddDays(-1);
                    while (startDate.DayOfWeek != firstDayOfWeek) startDate = startDate.AddDays(-1);
                    result = (endDate - startDate).TotalDays / 7;
                    break;
                case DateInterval.Day:
                    result = (endDate - startDate).TotalDays;
                    break;
                case DateInterval.Hour:
                    result = (endDate - startDate).TotalHours;
                    break;
                case DateInterval.Minute:
                    result = (endDate - startDate).TotalMinutes;
                    break;
                case DateInterval.Second:
                    result = (endDate - startDate).TotalSeconds;
                    break;
                case DateInterval.Millisecond:
                    result = (endDate - startDate).TotalMilliseconds;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return TypeHelper.ChangeType(result, this.Type.ClrType);
        }
    }
}
