using System.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    /// <summary>
    /// SUM expression.
    /// </summary>
    internal class SumExpression : AggregateExpression
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SumExpression"/> class.
        /// </summary>
        /// <param name="expression">Aggregated expression.</param>
        /// <param name="type">Result type.</param>
        /// <param name="stateManager">State manager.</param>
        public SumExpression(Expression expression, TypeInformation type, AggregateExpressionStateManager stateManager)
            :base(AggregateType.Sum, expression, type, stateManager, false)
        {
        }

        /// <summary>
        /// Accumulates input.
        /// </summary>
        /// <param name="value">Input value.</param>
        /// <param name="state">State being accumulated.</param>
        protected override void Accumulate(double value, AggregateExpressionState state)
        {
            // Every accumulated value is added to a double, so large integer sums can lose
            // precision.
            state.Accumulator += value;
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        protected override double DefaultValue
        {
            // The starting value of the sum before any input is accumulated.
            get {return 0; }
        }

        /// <summary>
        /// Calculates the current value based on accumulated state.
        /// </summary>
        /// <param name="state">Specific state.</param>
        /// <returns>Calculated value.</returns>
        protected override double GetCurrentValue(AggregateExpressionState state)
        {
            return state.Accumulator;
        }
    }
}
