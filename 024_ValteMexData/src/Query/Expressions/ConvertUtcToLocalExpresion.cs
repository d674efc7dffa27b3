/*
 * Converts a date-time value to local time in one of two zones, picked once in the constructor:
 * the machine's own zone when useServerLocalTime is set, otherwise the time zone held by the
 * current QueryExecutionContext. The constructor also sets FunctionType, which Name reads back.
 * Evaluate reads the single argument for each tuple and passes DateTime values, or strings that
 * parse as dates, to ToLocalTime.
 */
using System;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class ConvertUtcToLocalExpresion : BaseFunctionExpression
    {
        private readonly bool useServerLocalTime;
        public ConvertUtcToLocalExpresion(IExpression input, bool useServerLocalTime)
            : base(useServerLocalTime ? FunctionExpressionType.ToServerLocalFromUtc : FunctionExpressionType.ToLocal, TypeInformation.DateTime, input)

        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // Strings and the null type are accepted as well as DateTime, because Evaluate can
            // parse a string when it runs.
            if (input.Type != TypeInformation.DateTime && input.Type != TypeInformation.String && input.Type != TypeInformation.NullType)
            {
                throw new ArgumentException("Value is not a datetime.", "input");
            }

            this.useServerLocalTime = useServerLocalTime;
        }

        public override string Name
        {
            get 
            {
                return FunctionType == FunctionExpressionType.ToServerLocalFromUtc ? "ToServerLocalFromUtc" : "ToLocal";
            }
        }

        public override object Evaluate(IToople tuple)
        {
            object source = _argumentExpressions[0].Evaluate(tuple);
            if (DBNull.Value.Equals(source))
            {
                return DBNull.Value;
            }
            // check the entity query timezone otherwise use local time zone
            TimeZoneInfo timeZone = useServerLocalTime ? TimeZoneInfo.Local : QueryExecutionContext.Current.LocalTimeZone;
            DateTime date;
            if (source is DateTime)
            {
                date = (DateTime)source;
                return date.ToLocalTime(timeZone);
            }
            if (DateTime.TryParse(source.ToString(), out date))
            {
                return date.ToLocalTime(timeZone);
            }
            // A value that is neither a DateTime nor parseable as one gives DateTime.MinValue, not
            // DBNull.
            return DateTime.MinValue;
        }
    }
}
