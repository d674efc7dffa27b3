/*
 * Tracks the smallest value seen for a MIN aggregate. It gives the AggregateExpression base the
 * comparison step, the starting value and the readout, and it reports true for CountDateTime.
 */
#region Using Directives

using System;

#endregion

namespace ValteMex.Data.Query.Expressions
{
    internal class MinExpression : AggregateExpression
    {
        public MinExpression(Expression expression, Utility.TypeInformation type, AggregateExpressionStateManager stateManager)
            : base(AggregateType.Min, expression, type, stateManager, false)
        {
        }

        protected override void Accumulate(double value, AggregateExpressionState state)
        {
            // The first value (Count 0) replaces the accumulator outright, so the Double.MaxValue
            // default is never compared; for example, 3 then 7 then 1 leaves 1.
            state.Accumulator = (state.Count > 0) ? Math.Min(state.Accumulator, value) : value;
        }

        protected override double DefaultValue { get { return Double.MaxValue; } }

        protected override double GetCurrentValue(AggregateExpressionState state)
        {
            return state.Accumulator;
        }

        protected override bool CountDateTime { get { return true; } }
    }
}
