namespace ValteMex.Netflow.Utils.Averagers
{
    using System.Collections.Generic;

    /// <summary>
    /// A class for calculating a mving average
    /// </summary>
    /// <typeparam name="T">
    /// The type to be averaged
    /// </typeparam>
    /// <typeparam name="Averager">
    /// An averager capable of averaging the type <typeparamref name="T"/>.
    /// </typeparam>
    public class MovingAverage<T, Averager>
        where T : new()
        where Averager : IAverager<T>, new()
    {
        /// <summary>
        /// The maximum number of samples kept. With zero or a negative value, every Add leaves the
        /// queue empty.
        /// </summary>
        private int samples;
        private Averager averager = new Averager();
        private Queue<T> queueValues = new Queue<T>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MovingAverage{T, Averager}" /> class.
        /// </summary>
        /// <param name="samples">
        /// The number of historical samples to retain when calculating a moving average.
        /// </param>
        public MovingAverage(int samples)
        {
            this.samples = samples;
        }

        /// <summary>
        /// Clear all of the samples
        /// </summary>
        public void Clear()
        {
            queueValues.Clear();
        }

        /// <summary>
        /// Adds a new value to the history of samples
        /// </summary>
        /// <param name="value">
        /// The value to be added.
        /// </param>
        public void Add(T value)
        {
            lock (queueValues)
            {
                queueValues.Enqueue(value);
                // Removing one is enough, because each Add grows the queue by exactly one. With
                // samples 3, adding 1, 2, 3, 4 leaves 2, 3, 4.
                if (queueValues.Count > this.samples)
                {
                    queueValues.Dequeue();
                }
            }
        }
    }
}
