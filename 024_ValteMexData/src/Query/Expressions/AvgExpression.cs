/*
 * Computes an average aggregate. Each value is added into the state's accumulator, and the sum is
 * divided by the state's count when the current value is read; the default value is 0.0.
 */
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class AvgExpression : AggregateExpression
    {
        public AvgExpression(Expression expression, TypeInformation type, AggregateExpressionStateManager stateManager)
            : base(AggregateType.Avg, expression, type, stateManager, false)
        {
        }

        protected override void Accumulate(double value, AggregateExpressionState state)
        {
            state.Accumulator += value;
        }

        protected override double DefaultValue
        {
            get { return 0.0; }
        }

        protected override double GetCurrentValue(AggregateExpressionState state)
        {
            // Double division, e.g. a sum of 10 over 4 rows gives 2.5; a zero Count yields NaN or
            // infinity rather than an exception.
            return state.Accumulator / state.Count;
        }
    }
}
