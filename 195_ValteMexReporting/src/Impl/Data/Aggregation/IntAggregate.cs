using System;
using System.Collections.Generic;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Data.Aggregation
{
    /// <summary>
    /// Reporting number aggregator
    /// </summary>
    public class IntAggregate : IDataAggregator
    {
        /// <summary>
        /// Aggregation state
        /// </summary>
        public class AggState
        {
            /// <summary>
            /// Running value
            /// </summary>
            public long value = 0;

            /// <summary>
            /// Number of observations
            /// </summary>
            public int observations = 0;
        }

        /// <summary>
        /// Null stands for no mode; the constructor throws on Aggregate.NotSpecified, so it is always set
        /// afterwards.
        /// </summary>
        private readonly Aggregate mode;
        private AggState current;
        private readonly Stack<AggState> states = new Stack<AggState>();
        private readonly int valueOrdinal;
        /// <summary>
        /// -1 means not decided yet; the first non-null value picks 0 (the value is boxed int,
        /// unbox directly) or 1 (go through Convert) for all later rows.
        /// </summary>
        private int useConvert = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aggregateMode">Calculation Mode</param>
        /// <param name="ordinals">Ordinals of values to aggregate (should be length one)</param>
        public IntAggregate(Aggregate aggregateMode, int[] ordinals)
        {
            // A null ordinals array means the value is in column 0; only the first entry is read.
            valueOrdinal = (ordinals == null) ? 0 : ordinals[0];
            current = new AggState();
            mode = aggregateMode;
            if (aggregateMode == Aggregate.NotSpecified) throw new InvalidOperationException("mode must be specified.");
        }

        /// <summary>
        /// Reset Aggregate
        /// </summary>
        public void ResetState()
        {
            current = new AggState();
            states.Clear();
        }

        /// <summary>
        /// Push Aggregate
        /// </summary>
        public void PushState()
        {
            states.Push(current);
            current = new AggState();
        }

        /// <summary>
        /// Merge new state with previous state
        /// </summary>
        public void MergeState()
        {
            // Throws if there was no matching PushState. The popped outer state is folded into the
            // current inner one, so the merged total stays current.
            var oldstate = states.Pop();
            if (mode == Aggregate.Min || mode == Aggregate.Max)
            {
                if (current.observations == 0 || (oldstate.observations > 0 && (mode == Aggregate.Min ? oldstate.value < current.value : oldstate.value > current.value)))
                    current.value = oldstate.value;
            }
            else
                current.value += oldstate.value;
            current.observations += oldstate.observations;
        }

        /// <summary>
        /// Include DataRow in aggregation
        /// </summary>
        /// <param name="queriedValues">Data Row</param>
        public void Include(object[] queriedValues)
        {
            var valueOb = queriedValues[valueOrdinal];

            // Null and DBNull rows are skipped and do not count as observations.
            if (valueOb == null || valueOb is DBNull)
                return;
            // The first value's type decides the path; if a later row is not a boxed int while the
            // path is 0, the direct cast throws.
            if (useConvert < 0)
                useConvert = (valueOb.GetType() == typeof(int)) ? 0 : 1;

            int newValue;
            if (useConvert == 1)
            {
                newValue = Convert.ToInt32(valueOb);
            }
            else
            {
                newValue = (int)valueOb;
            }
            switch (mode)
            {
                case Aggregate.Sum:
                case Aggregate.Average:
                    current.value += newValue;
                    break;
                case Aggregate.Min:
                    // The first observation always seeds Min and Max, so the initial 0 never wins
                    // against all-positive or all-negative data.
                    if (current.observations == 0 || current.value > newValue)
                        current.value = newValue;
                    break;
                case Aggregate.Max:
                    if (current.observations == 0 || current.value < newValue)
                        current.value = newValue;
                    break;
            }
            // Every non-null row counts, whatever the mode, so Count and Average share this
            // counter.
            current.observations++;
        }

        /// <summary>
        /// Retrieve current value
        /// </summary>
        /// <param name="forExcel">whether value is for an excel binary (int and long are not compatible)</param>
        /// <returns></returns>
        public object CurrentValue(bool forExcel)
        {
            // With no observations the result is null, not zero.
            if (current.observations == 0) return null;
            switch (mode)
            {
                case Aggregate.Sum:
                case Aggregate.Min:
                case Aggregate.Max:
                    return current.value;
                case Aggregate.Average:
                    // Computed in double so the result keeps its fraction; for example 7 over 2
                    // rows gives 3.5.
                    return current.value / (double)current.observations;
                case Aggregate.Count:
                    // Count only relies on observations; Include changes no value for it.
                    return current.observations;
                default:
                    return null;
            }
        }
    }
}
