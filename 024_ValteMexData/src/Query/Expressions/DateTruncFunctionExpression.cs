/*
 * Rounds a date down to the start of a chosen part, as DateTrunc(part, date). The constructor
 * parses the part from a string scalar and rejects parts it cannot truncate to. Evaluate then only
 * has to convert argument 1 to DateTime and rebuild it with the smaller fields cleared.
 */
using System;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class DateTruncFunctionExpression : BaseFunctionExpression
    {
        private readonly DatePart _part;

        internal DateTruncFunctionExpression(IExpression part, IExpression date)
            : base(FunctionExpressionType.DateTrunc, TypeInformation.DateTime, part, date)
        {
            ArgumentCheck.NotNull(date, "date");
            ArgumentCheck.NotNull(part, "part");

            if (!(part is ScalarExpression<string> partAsScalar) || !Enum.TryParse(partAsScalar.Value, true, out _part))
            {
                throw new ArgumentException("Invalid value for part", "part");
            }

            // Parts that Evaluate cannot truncate to, such as WeekDay, are rejected when the expression
            // is built, so a bad query fails before any row is read.
            if (!(_part == DatePart.Year || _part == DatePart.Quarter || _part == DatePart.Month
                || _part == DatePart.Week || _part == DatePart.Day || _part == DatePart.DayOfYear
                || _part == DatePart.Hour || _part == DatePart.Minute || _part == DatePart.Second))
            {
                throw new ArgumentException(string.Format("{0} is not supported for DATETRUNC", _part));
            }
        }

        public override string Name { get { return "DateTrunc"; } }

        public DatePart Part { get { return _part; } }

        public override object Evaluate(IToople tuple)
        {
            var obj = _argumentExpressions[1].Evaluate(tuple);

            if (DBNull.Value.Equals(obj))
            {
                return DBNull.Value;
            }

            var result = (DateTime)TypeHelper.ChangeType(obj, typeof(DateTime));
            switch (_part)
            {
                case DatePart.Year:
                    result = new DateTime(result.Year, 1, 1);
                    break;
                case DatePart.Quarter:
                    // The month moves back to the first month of its quarter: for August, 8 - (7 %
                    // 3) = 7 gives July 1, and for March, 3 - 2 = 1 gives January 1.
                    result = new DateTime(result.Year, result.Month - (result.Month - 1) % 3, 1);
                    break;
                case DatePart.Month:
                    result = new DateTime(result.Year, result.Month, 1);
                    break;
                case DatePart.Week:
                    // Weeks start on Sunday here whatever the culture, since DayOfWeek counts from
                    // Sunday = 0: a Wednesday steps back 3 days, and then the time is cleared.
                    result = result.AddDays(-(int)result.DayOfWeek).Date;
                    break;
                case DatePart.Day:
                // DayOfYear truncates the same way as Day, to midnight of the date.
                case DatePart.DayOfYear:
                    result = result.Date;
                    break;
                case DatePart.Hour:
                    // Hour, Minute and Second rebuild the value from its fields, which drops the
                    // milliseconds and all finer ticks.
                    result = new DateTime(result.Year, result.Month, result.Day, result.Hour, 0, 0);
                    break;
                case DatePart.Minute:
                    result = new DateTime(result.Year, result.Month, result.Day, result.Hour, result.Minute, 0);
                    break;
                case DatePart.Second:
                    result = new DateTime(result.Year, result.Month, result.Day, result.Hour, result.Minute, result.Second);
                    break;
                // Reachable only for a part that the constructor would already have rejected.
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return result;
        }
    }
}
