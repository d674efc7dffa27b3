namespace ValteMex.Orion.Core.Common.Models.Thresholds
{
    using System.Runtime.Serialization;

    /// <summary>
    /// <see cref="HistogramDataPoint"/> list counted from <see cref="StatisticalData"/> collection together with
    /// <see cref="TimeFrame"/> used as filter.
    /// </summary>
    [DataContract(Name = "StatisticalDataHistogram")]
    public class StatisticalDataHistogram
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StatisticalDataHistogram"/> class.
        /// </summary>
        public StatisticalDataHistogram()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StatisticalDataHistogram"/> class.
        /// </summary>
        /// <param name="timeFrame">The time frame.</param>
        /// <param name="valuesCount">The values count.</param>
        internal StatisticalDataHistogram(TimeFrame timeFrame, int valuesCount)
        {
            // The public constructor leaves TimeFrame and DataPoints null. Because this
            // constructor is internal, only this assembly can create a histogram sized up front.
            this.TimeFrame = timeFrame;

            // The array starts with valuesCount null slots, and each one must be filled before its
            // StartValue or Frequency is read. A negative count throws OverflowException.
            this.DataPoints = new HistogramDataPoint[valuesCount];
        }

        /// <summary>
        /// Gets or sets the time frame.
        /// </summary>
        /// <value>
        /// The time frame.
        /// </value>
        [DataMember]
        public TimeFrame TimeFrame { get; set; }

        /// <summary>
        /// Gets or sets the data points.
        /// </summary>
        /// <value>
        /// The data points.
        /// </value>
        [DataMember]
        public HistogramDataPoint[] DataPoints { get; set; }
    }
}
