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
    public partial class AveragePerSecondOverTime<T, Averager>
        where T : new()
        where Averager : IAverager<T>, new()
    {
        private TimeSpan _duration;
        private Averager _averager = new Averager();
        private Queue<QueueItem<T>> _queueValues = new Queue<QueueItem<T>>();
        /// <summary>
        /// Accumulates every value added through the averager, starting from a default T.
        /// </summary>
        private T _runningTotal = new T();

        public AveragePerSecondOverTime(TimeSpan duration)
        {
            this._duration = duration;
            // Off by default, so AddValue only enqueues and removes no expired entries.
            this.CleanupOnAddValue = false;
        }

        public void AddValue(T value)
        {
            // All access to the queue and the running total inside AddValue happens under this
            // lock.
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
                // The total has to match the queued values, so removing an item means subtracting
                // its value through the averager.
                _runningTotal = _averager.Add(_runningTotal, value);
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

        public bool CleanupOnAddValue { get; set; }


        private class QueueItem<TValue>
        {
            /// <summary>
            /// Each value is stored with its enqueue time so it can later be aged out against the
            /// duration.
            /// </summary>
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
