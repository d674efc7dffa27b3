/*
 * Extracts one component of a date as an Int32, as DatePart(part, date). The part is fixed at
 * construction, either given directly as a DatePart value or parsed case-insensitively from a
 * string scalar. In both cases argument 0 holds the part and argument 1 the date, which Evaluate
 * converts to DateTime before it switches on the stored part. A DBNull date gives DBNull.
 */
using System;
using System.Globalization;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class DatePartFunctionExpression : BaseFunctionExpression
    {
        private readonly DatePart _part;

        internal DatePartFunctionExpression(DatePart part, IExpression date)
            : base(FunctionExpressionType.DatePart, TypeInformation.Int32, new ScalarExpression<string>(part.ToString(), TypeInformation.String), date)
        {
            ArgumentCheck.NotNull(date, "date");

            _part = part;
        }

        // We need a second constructor that just pulls the value from the expression instead of setting it explicitly
        // for V2 PDQ
        internal DatePartFunctionExpression(Expression part, IExpression date)
            : base(FunctionExpressionType.DatePart, TypeInformation.Int32, part, date)
        {
            ArgumentCheck.NotNull(date, "date");
            ArgumentCheck.NotNull(part, "part");

            // Any part expression that is not a string scalar naming a DatePart member throws
            // here, before any evaluation.
            if (!(part is ScalarExpression<string> partAsScalar) || !Enum.TryParse(partAsScalar.Value, true, out _part))
            {
                throw new ArgumentException("Invalid value for part", "part");
            }
        }

        public override string Name { get { return "DatePart"; } }

        public DatePart Part { get { return _part; } }

        public override object Evaluate(IToople tuple)
        {
            var obj = _argumentExpressions[1].Evaluate(tuple);

            if (DBNull.Value.Equals(obj))
            {
                return DBNull.Value;
            }

            int result;

            var date = (DateTime)TypeHelper.ChangeType(obj, typeof(DateTime));
            switch (_part)
            {
                case DatePart.Year:
                    result = date.Year;
                    break;
                case DatePart.Quarter:
                    result = GetQuarter(date.Month);
                    break;
                case DatePart.Month:
                    result = date.Month;
                    break;
                case DatePart.Week:
                    // Week numbers use a fixed rule whatever the culture's own settings: the first
                    // week must hold at least four days, and weeks start on Monday. Only the
                    // calendar comes from the current culture.
                    result = CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                    break;
                case DatePart.Day:
                    result = date.Day;
                    break;
                case DatePart.DayOfYear:
                    result = date.DayOfYear;
                    break;
                case DatePart.WeekDay:
                    // WeekDay is the DayOfWeek value, so Sunday is 0 and Saturday is 6.
                    result = (int)date.DayOfWeek;
                    break;
                case DatePart.Hour:
                    result = date.Hour;
                    break;
                case DatePart.Minute:
                    result = date.Minute;
                    break;
                case DatePart.Second:
                    result = date.Second;
                    break;
                case DatePart.Millisecond:
                    result = date.Millisecond;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return result;
        }

        /// <summary>
        /// Maps a month from 1 to 12 onto its quarter by upper bounds; for example month 5 fails
        /// the first test and passes the second, giving 2. Months below 1 give 1, and months above
        /// 12 give 4.
        /// </summary>
        private static int GetQuarter(int month)
        {
            if (month <= 3)
            {
                return 1;
            }
            if (month <= 6)
            {
                return 2;
            }
            if (month <= 9)
            {
                return 3;
            }
            return 4;
        }
    }
}
