using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    /// <summary>
    /// Counts non-null inputs; with IsDistinct each value is counted only the first time the unique
    /// set accepts it.
    /// </summary>
    internal class CountExpression : AggregateExpression
    {
        public CountExpression(Expression expression, TypeInformation type, AggregateExpressionStateManager stateManager, bool isDistinct)
            : base(AggregateType.Count, expression, type, stateManager, isDistinct)
        { }

        public override object Evaluate(IToople tuple)
        {
            var state = GetState();
            // When the state says to skip input, the count already held is returned without
            // evaluating the row.
            if (state.SkipInputEvaluation)
                return Value;

            object value = expression.Evaluate(tuple);
            // Both DBNull and null are skipped, so count(expr) ignores missing values.
            if (value != System.DBNull.Value && value != null)
            {
                // Add returns false for a value already seen, so duplicates do not raise the count
                // in distinct mode.
                if (!this.IsDistinct || state.UniqueValues.Add(value))
                    state.Count++;
            }
            return this.Value;
        }

        /// <summary>
        /// Intentionally empty: counting is done in Evaluate, so an accumulation here would count
        /// twice.
        /// </summary>
        protected override void Accumulate(double value, AggregateExpressionState state)
        {
            // Accumulation handled in Evaluate method
        }

        protected override double DefaultValue
        {
            get { return 0; }
        }
        protected override bool IsCurrentValueAvailable(AggregateExpressionState state)
        {
            return true;
        }
        protected override double GetCurrentValue(AggregateExpressionState state)
        {
            return state.Count;
        }
        public override object EmptyAggregateValue
        {
            // There isn't actually an empty aggregate when count(*) is used
            // because there's always a non-empty aggregate there (count > 0). 
            // We can use a magic value here to let the driver know that count(expr)
            // must have a default value of 0 and can't have a value of null, but we
            // can't do that because count(*) uses this value. So instead we will over-report
            // rows with aggregates when count(expr) is used
            get { return 0; }
        }
    }
}
