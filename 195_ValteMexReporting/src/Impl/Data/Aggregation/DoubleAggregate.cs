/*
 * Accumulates one numeric value per row, taken at a fixed ordinal of each row, into a sum,
 * average, minimum, maximum or count. Include folds a row into the current state. PushState saves
 * that state and starts an empty one, and MergeState pops the saved state and combines it into the
 * current one, so nested groups can be totalled and then rolled into their parent. CurrentValue
 * turns the current state into the reported result.
 */
using System;
using System.Collections.Generic;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Data.Aggregation
{
    public class DoubleAggregate : IDataAggregator
    {
        private readonly Aggregate mode;
        private readonly Stack<AggState> states = new Stack<AggState>();
        private AggState current;
        private readonly int valueOrdinal;
        private int useConvert = -1;

        public DoubleAggregate(Aggregate aggregateMode, int[] ordinals)
        {
           
            // Only the first ordinal is used; null means ordinal 0, and an empty array throws
            // IndexOutOfRangeException.
            valueOrdinal = ordinals == null ? 0 : ordinals[0];
            current = new AggState();
            mode = aggregateMode;
            if (aggregateMode == Aggregate.NotSpecified)
                throw new InvalidOperationException("mode must be specified.");
            
        }

        public void ResetState()
        {
            current = new AggState();
            states.Clear();
        }

        public void PushState()
        {
            states.Push(current);
            current = new AggState();
        }

        public void MergeState()
        {
            // Pop throws InvalidOperationException unless PushState was called first. Average
            // keeps a running sum, so merging a saved 6 over 2 observations into a current 4 over
            // 1 gives 10 over 3, an average of 3.33.
            AggState other = states.Pop();
            if (other.observations > 0)
            {
                if (current.observations == 0)
                    current.value = other.value;
                else if (mode == Aggregate.Min)
                    current.value = Math.Min(current.value, other.value);
                else if (mode == Aggregate.Max)
                    current.value = Math.Max(current.value, other.value);
                else
                    current.value += other.value;
            }
            current.observations += other.observations;
        }

        public void Include(Object[] queriedValues)
        {
            object newValue = queriedValues[valueOrdinal];

            if (newValue == null || newValue is DBNull)
                return;
            if (useConvert < 0)
                useConvert = newValue.GetType() == typeof (double) ? 0 : 1;
            // compensate for extremely rare cast expectations.
            double value;
            if (useConvert == 1)
                value = Convert.ToDouble(newValue);
            else
                value = (double) newValue;
            switch (mode)
            {
                case Aggregate.Average:
                case Aggregate.Sum:
                    current.value += value;
                    break;
                case Aggregate.Min:
                    // The first observation always replaces the value, so the initial 0 never wins
                    // as minimum or maximum.
                    if (current.observations == 0 || current.value > value)
                        current.value = value;
                    break;
                case Aggregate.Max:
                    if (current.observations == 0 || current.value < value)
                        current.value = value;
                    break;
            }

            // Count mode has no case above and is tracked only by this counter.
            current.observations++;
        }

        public Object CurrentValue(bool forExcel)
        {
            if (current.observations == 0)
                return null;

            switch (mode)
            {
                case Aggregate.Sum:
                case Aggregate.Min:
                case Aggregate.Max:
                    return current.value;
                case Aggregate.Average:
                    return current.value / current.observations;
                case Aggregate.Count:
                    return current.observations;
                default:
                    return null;
            }
        }

        public class AggState
        {
            public double value;
            public int observations;
        }
    }
}
