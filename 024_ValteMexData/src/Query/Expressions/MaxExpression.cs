/*
 * Tracks the largest value seen for a MAX aggregate. It gives the AggregateExpression base the
 * comparison step, the starting value and the readout, and it reports true for CountDateTime.
 */
#region Using Directives

using System;

#endregion

namespace ValteMex.Data.Query.Expressions
{
    internal class MaxExpression : AggregateExpression
    {
        public MaxExpression(Expression expression, Utility.TypeInformation type, AggregateExpressionStateManager stateManager)
            : base(AggregateType.Max, expression, type, stateManager, false)
        {
        }

        protected override void Accumulate(double value, AggregateExpressionState state)
        {
            // The first value (Count 0) replaces the accumulator outright, so the Double.MinValue
            // default never takes part in a comparison; for example, 3 then 7 then 5 leaves 7.
            state.Accumulator = (state.Count > 0) ? Math.Max(state.Accumulator, value) : value;
        }

        protected override double DefaultValue { get { return Double.MinValue; } }

        protected override double GetCurrentValue(AggregateExpressionState state)
        {
            return state.Accumulator;
        }

        protected override bool CountDateTime { get { return true; } }
    }
}
