using System;
using System.Collections;
using System.Collections.Generic;

namespace ValteMex.Data.Query
{
    /// <summary>
    /// Wraps a tuple enumerator and counts every tuple it yields against the stage.
    /// </summary>
    internal sealed class QueryStatisticsEnumerator : IEnumerator<IToople>
    {
        private readonly IQueryExecutionContextStatistics statistics;
        private readonly IEnumerator<IToople> enumerator;
        private readonly string stage;

        /// <summary>
        /// Initializes a new instance of the <see cref="QueryStatisticsEnumerator" /> class.
        /// </summary>
        /// <param name="stage">The stage.</param>
        /// <param name="enumerator">The enumerator.</param>
        /// <param name="statistics">The statistics.</param>
        public QueryStatisticsEnumerator(string stage, IEnumerator<IToople> enumerator, IQueryExecutionContextStatistics statistics)
        {
            this.statistics = statistics ?? throw new ArgumentNullException("statistics");
            // The stage is required because it labels every count that is logged.
            this.stage = stage ?? throw new ArgumentNullException("stage");
            this.enumerator = enumerator ?? throw new ArgumentNullException("enumerator");
        }

        /// <summary>
        /// Gets the current.
        /// </summary>
        /// <value>
        /// The current.
        /// </value>
        object IEnumerator.Current => this.enumerator.Current;

        /// <summary>
        /// Gets the current.
        /// </summary>
        /// <value>
        /// The current.
        /// </value>
        public IToople Current => this.enumerator.Current;

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>
        /// true if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.
        /// </returns>
        public bool MoveNext()
        {
            // Counts one per successful move, so a Reset followed by a second pass counts the rows
            // again.
            var result = this.enumerator.MoveNext();
            if (result)
            {
                this.statistics.LogProcessedTooples(this.stage, 1);
            }

            return result;
        }

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        public void Reset()
        {
            // Reset is passed to the inner enumerator, and counts already logged are kept.
            this.enumerator.Reset();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing this wrapper disposes the wrapped enumerator too, so the caller must
                // not dispose it separately.
                this.enumerator.Dispose();
            }
        }
    }
}
