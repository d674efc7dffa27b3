namespace ValteMex.Netflow.Utils.Averagers
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides a way to average values over some period of time.
    /// </summary>
    /// <typeparam name="T">
    /// The type of the object which is being averaged.
    /// </typeparam>
    /// <typeparam name="Averager">
    /// The averaging operation to be done on under the objects.
    /// </typeparam>
    public partial class AverageOverTime<T, Averager>
        where T : new()
        where Averager : IAverager<T>, new()
    {
        private TimeSpan _duration;
        private Averager _averager = new Averager();
        private Queue<QueueItem<T>> _queueValues = new Queue<QueueItem<T>>();
        private T _runningTotal = new T();
        /// <summary>
        /// Updated only when Average is read with a non-empty queue. QueueCount therefore shows
        /// that snapshot and keeps its old value once the queue empties.
        /// </summary>
        private int _queueCountOnLastAverage = 0;

        public AverageOverTime(TimeSpan duration)
        {
            this._duration = duration;
            // Off by default, so the queue is trimmed only when Average is read.
            this.CleanupOnAddValue = false;
        }

        public void AddValue(T value)
        {
            lock (_queueValues)
            {
                if (CleanupOnAddValue)
                {
                    this.CleanupExpiredValues();
                }

                this._queueValues.Enqueue(
                    new QueueItem<T>()
                    {
                        Value = value,
                        EnteredIntoQueue = this.Now
                    }
                    );
                // Average divides this total by the queue count, so anything that removes queued
                // items must subtract them through the averager as well.
                _runningTotal = _averager.Add(_runningTotal, value);
            }
        }

        public T Average
        {
            get
            {
                lock (_queueValues)
                {
                    this.CleanupExpiredValues();

                    if (_queueValues.Count == 0)
                    {
                        // An empty window returns a default T instead of dividing by zero.
                        return new T();
                    }

                    this._queueCountOnLastAverage = this._queueValues.Count;
                    // For values 10, 20 and 30 still in the window, the total is 60, the count is
                    // 3 and the result is 20.
                    return _averager.Divide(_runningTotal, this._queueCountOnLastAverage);
                }
            }
        }

        public TimeSpan TimeToAverageOver
        {
            get
            {
                return this._duration;
            }
        }

        public T RunningTotal
        {
            get
            {
                return _runningTotal;
            }
        }

        public int QueueCount
        {
            get
            {
                return this._queueCountOnLastAverage;
            }
        }

        public bool CleanupOnAddValue { get; set; }

        private class QueueItem<TValue>
        {
            public TValue Value { get; set; }
            public DateTime EnteredIntoQueue { get; set; }
        }

        /// <summary>
        /// Retrieves the current time for use in this class.
        /// </summary>
        /// <remarks>
        /// This is in its own property to allow testing, by extending this class and overriding this
        /// property.
        /// </remarks>
        protected virtual DateTime Now
        {
            get
            {
                return DateTime.Now;
            }
        }
    }
}
