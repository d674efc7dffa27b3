/*
 * Rounds a date down to a multiple of a time span, as DownSample(date[, span]). Evaluate takes the
 * span from a second argument parsed with TimeSpan.Parse, or otherwise from the current
 * QueryExecutionContext granularity. A granularity set on the context then overrides both.
 */
using System;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class DownSampleExpression : BaseFunctionExpression
    {
        public DownSampleExpression(IExpression[] input)
            : base(FunctionExpressionType.DownSample, TypeInformation.DateTime, input)
        {
            if(input == null)
                throw new ArgumentNullException("input");


            if (input.Length < 1)
                throw new ArgumentOutOfRangeException("input", "Missing property");

        }

        public override object Evaluate(IToople tuple)

        {

            var source = _argumentExpressions[0].Evaluate(tuple);
            TimeSpan span;

            if (_argumentExpressions.Length == 2)

            {
                span = TimeSpan.Parse(_argumentExpressions[1].Evaluate(tuple).ToString());
            }
            else
            {

                span = QueryExecutionContext.Current.Granularity();
            }

            if (QueryExecutionContext.Current.HasGranularity())

            {

                span = QueryExecutionContext.Current.Granularity();

            }

            // The span is resolved before this DBNull check, so a span string that fails to parse
            // throws even for a DBNull date.
            if (DBNull.Value.Equals(source))
            {
                return DBNull.Value;
            }

            return DownSample((DateTime)TypeHelper.ChangeType(source, typeof(DateTime)), span);
        }

        /// <summary>
        /// Integer division of ticks floors to the span: 10:07:30 with a 5-minute span gives
        /// 10:05:00. Kind is kept, and a zero span throws DivideByZeroException.
        /// </summary>
        internal static DateTime DownSample(DateTime value, TimeSpan granularity)
        {
            return new DateTime((value.Ticks / granularity.Ticks) * granularity.Ticks, value.Kind);
        }

        public override string Name
        {
            get { return "DownSample"; }
        }
    }
}
