namespace ValteMex.Orion.Core.Common.Models.Thresholds
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Threshold histogram datapoint containing Start and End values of datapoint used for computation and Frequency counted from a datapoint
    /// collection like <see cref="StatisticalData"/>. Each datapoint contains StartValue used as a lower bound of interval and EndValue used as an
    /// upper bound of interval.
    /// </summary>
    [DataContract(Name = "HistogramDataPoint")]
    public class HistogramDataPoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HistogramDataPoint"/> class.
        /// </summary>
        public HistogramDataPoint()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HistogramDataPoint"/> class.
        /// </summary>
        /// <param name="startValue">The start value.</param>
        /// <param name="endValue">The end value.</param>
        public HistogramDataPoint(double startValue, double endValue)
        {
            // The bounds are stored as given, and nothing checks that startValue is below
            // endValue.
            this.StartValue = startValue;
            this.EndValue = endValue;
            // Frequency is a uint count of values that fall in this interval, so it cannot go
            // negative. In unchecked code, incrementing past uint.MaxValue wraps it to 0.
            this.Frequency = 0;
        }

        /// <summary>
        /// Gets or sets the start value.
        /// </summary>
        /// <value>
        /// The start value.
        /// </value>
        [DataMember]
        public double StartValue { get; set; }

        /// <summary>
        /// Gets or sets the end value.
        /// </summary>
        /// <value>
        /// The end value.
        /// </value>
        [DataMember]
        public double EndValue { get; set; }

        /// <summary>
        /// Gets or sets the frequency.
        /// </summary>
        /// <value>
        /// The frequency.
        /// </value>
        [DataMember]
        public uint Frequency { get; set; }
    }
}
