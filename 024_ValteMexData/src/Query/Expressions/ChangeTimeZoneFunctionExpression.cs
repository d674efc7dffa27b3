/*
 * Implements ChangeTimeZone. It converts a date from the query context's local time zone to UTC,
 * adds a fixed offset parsed from a string such as "+05:30", and returns the result with an
 * unspecified kind. A DBNull date yields DBNull, and a non-string or unparseable offset throws
 * ArgumentException.
 */
using System;
using System.Globalization;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class ChangeTimeZoneFunctionExpression : BaseFunctionExpression
    {
        public override string Name { get { return "ChangeTimeZone"; } }

        internal ChangeTimeZoneFunctionExpression(IExpression date, IExpression tzOffset)
            : base(FunctionExpressionType.ChangeTimeZone, TypeInformation.DateTime, date, tzOffset)
        {
            ArgumentCheck.NotNull(date, "date");
            ArgumentCheck.NotNull(tzOffset, "tzOffset");
        }

        public override object Evaluate(IToople tuple)
        {
            var date = _argumentExpressions[0].Evaluate(tuple);
            if (DBNull.Value.Equals(date))
            {
                return DBNull.Value;
            }

            var offset = _argumentExpressions[1].Evaluate(tuple);
            if (!(offset is string))
            {
                throw new ArgumentException(string.Format("Invalid time zone offset '{0}' passed to ChangeTimeZone", offset));
            }

            TimeSpan tz;
            // The invariant TimeSpan format allows a leading minus but not a plus, so "+" is
            // trimmed while "-03:00" keeps its sign; e.g. 12:00 UTC with "+05:30" gives 17:30.
            if (!TimeSpan.TryParse(offset.ToString().TrimStart('+'), CultureInfo.InvariantCulture, out tz))
            {
                throw new ArgumentException(string.Format("Invalid time zone '{0}' offset passed to ChangeTimeZone", offset));
            }

            // With an Unspecified kind, ComparisonExpression reads the shifted value as UTC ticks
            // and applies no further conversion.
            return DateTime.SpecifyKind(((DateTime)TypeHelper.ChangeType(date, typeof(DateTime)))
                .ToUniversalTime(QueryExecutionContext.Current.LocalTimeZone).Add(tz), DateTimeKind.Unspecified);
        }
    }
}
