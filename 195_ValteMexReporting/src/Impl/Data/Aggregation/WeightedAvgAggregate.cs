using System;
using System.Collections.Generic;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Data.Aggregation
{
    /// <summary>
    /// Weighted average aggregator
    /// </summary>
    public class WeightedAvgAggregate : IDataAggregator
    {

        /// <summary>
        /// Aggregation State
        /// </summary>
        public class AggState
        {
            /// <summary>
            /// Accumulated average values
            /// </summary>
            public double value = 0;
            /// <summary>
            /// Accumulated total weight
            /// </summary>
            public double weight = 0;
            /// <summary>
            /// Number of observations
            /// </summary>
            public int observations = 0;
        }

        private AggState current;
        private readonly int weightOrdinal;
        private readonly int valueOrdinal;
        private readonly System.Collections.Generic.Stack<AggState> states = new Stack<AggState>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aggregateMode">Calculation Mode</param>
        /// <param name="ordinals">two length array where first number is the ordinal of the value and second number is the ordinal of the weight</param>
        public WeightedAvgAggregate(Aggregate aggregateMode, int[] ordinals)
        {
            // This aggregator only supports Average; a second ordinals entry is required for the
            // weight column.
            if (aggregateMode != Aggregate.Average) throw new InvalidOperationException("mode must be average.");
            if (ordinals == null || ordinals.Length != 2)
                throw new ArgumentException("ordinals must be an two-length array");

            valueOrdinal = ordinals[0];
            weightOrdinal = ordinals[1];
            current = new AggState();
        }

        /// <summary>
        /// Initialze state
        /// </summary>
        public void ResetState()
        {
            current = new AggState();
            states.Clear();
        }

        /// <summary>
        /// Push current aggregation state
        /// </summary>
        public void PushState()
        {
            states.Push(current);
            current = new AggState();
        }

        /// <summary>
        /// Merge state with previous state
        /// </summary>
        public void MergeState()
        {
            var oldstate = states.Pop();
            current.observations += oldstate.observations;
            // Weight zero states are skipped, which also avoids dividing by zero; their
            // observations still count.
            if (oldstate.weight != 0)
                this.MergeAverages((oldstate.value / oldstate.weight), oldstate.weight);
        }

        /// <summary>
        /// Include this DataRow in calculation
        /// </summary>
        /// <param name="queriedValues">Data Row with values</param>
        public void Include(object[] queriedValues)
        {
            var valueOb = queriedValues[valueOrdinal];
            
            if (valueOb == null || valueOb is DBNull)
                return;

            var weightOb = queriedValues[weightOrdinal];

            // A row is skipped unless both value and weight are present.
            if (weightOb == null || weightOb is DBNull)
                return;

            current.observations++;
            this.MergeAverages(Convert.ToDouble(valueOb), Convert.ToDouble(weightOb));
        }
        /// <summary>
        /// Retrieve current value
        /// </summary>
        /// <param name="forExcel">Whether value is for an excel binary (int and long are not compatiable)</param>
        /// <returns></returns>
        public object CurrentValue(bool forExcel)
        {
            // Null when nothing was included or all weights were zero, so no division by zero
            // occurs.
            if (current.observations == 0 || current.weight == 0)
                return null;
            else
                return (current.value / current.weight);
        }

        /// <summary>
        /// Keeps value as the sum of value times weight, so value/weight is the weighted mean; for
        /// example 10 at weight 1 and 20 at weight 3 gives 70/4 = 17.5.
        /// </summary>
        private void MergeAverages(double valueNew, double weightNew)
        {
            // Negative weights throw; zero weight is accepted but adds nothing.
            if (weightNew < 0)
                throw new InvalidOperationException("weights must be greater than or equal to zero.");

            current.value += valueNew * weightNew;
            current.weight += weightNew;
        }
    }
}
