/*
 * Implements ToUtc and ToUtcFromServerLocal, which convert a date or date string to UTC. The
 * source zone is the query context's local time zone or the server's own local zone. A constructor
 * flag chooses between them and also sets the function kind and name. DBNull passes through.
 */
using System;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class ConvertLocalToUtcExpression : BaseFunctionExpression
    {
        private readonly bool useServerLocalTime;

        public ConvertLocalToUtcExpression(IExpression input, bool useServerLocalTime)
            : base(useServerLocalTime ? FunctionExpressionType.ToUtcFromServerLocal : FunctionExpressionType.ToUtc, TypeInformation.DateTime, input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }

            // The type is checked at construction: DateTime, String and the null type are
            // accepted, and anything else throws ArgumentException before any row is evaluated.
            if (!(input.Type == TypeInformation.DateTime || input.Type == TypeInformation.String || input.Type == TypeInformation.NullType))
            {
                throw new ArgumentException("Value is not a datetime.", "input");
            }

            this.useServerLocalTime = useServerLocalTime;
        }

        public override string Name
        {
            get => this.FunctionType == FunctionExpressionType.ToUtcFromServerLocal
                ? "ToUtcFromServerLocal"
                : "ToUtc";
        }

        public override object Evaluate(IToople tuple)
        {
            var arg = this._argumentExpressions[0].Evaluate(tuple);

            if (DBNull.Value.Equals(arg))
            {
                return DBNull.Value;
            }

            var srcTz = this.useServerLocalTime
                ? TimeZoneInfo.Local
                : QueryExecutionContext.Current.LocalTimeZone;

            // A DateTime value is converted directly; any other value goes through its string
            // form.
            if (arg is DateTime convertable1)
            {
                return convertable1.ToUniversalTime(srcTz);
            }

            // TryParse without a provider uses the current culture, so day-month order follows
            // that culture; unparseable text yields DateTime.MinValue rather than an error.
            return DateTime.TryParse(arg.ToString(), out var convertable2)
                ? convertable2.ToUniversalTime(srcTz)
                : DateTime.MinValue;
        }
    }
}
