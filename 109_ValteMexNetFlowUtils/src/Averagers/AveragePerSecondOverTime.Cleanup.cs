namespace ValteMex.Netflow.Utils.Averagers
{
    public partial class AveragePerSecondOverTime<T, Averager>
    {
        /// <summary>
        /// Drops values that entered the queue longer ago than the averaging duration and takes
        /// them out of the running total. Callers hold the lock on the queue.
        /// </summary>
        private void CleanupExpiredValues()
        {
            var oldestKept = this.Now - this._duration;
            while (this._queueValues.Count > 0 && this._queueValues.Peek().EnteredIntoQueue < oldestKept)
            {
                this._runningTotal = this._averager.Subtract(this._runningTotal, this._queueValues.Dequeue().Value);
            }
        }
    }
}
