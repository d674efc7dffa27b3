using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Thresholds
{
    /// <summary>
    /// Holds base values for estimation of threshold.
    /// </summary>
    [DataContract(Name = "BaselineValues")]
    public class BaselineValues
    {
        /// <summary>
        /// Gets/Sets mean value.
        /// </summary>
        [DataMember]
        public double? Mean { get; set; }
        /// <summary>
        /// Gets/Sets standard deviation value.
        /// </summary>
        [DataMember]
        public double? StdDev { get; set; }
        /// <summary>
        /// Gets/Sets minimum value.
        /// </summary>
        [DataMember]
        public double? Min { get; set; }
        /// <summary>
        /// Gets/Sets maximum value.
        /// </summary>
        [DataMember]
        public double? Max { get; set; }
        /// <summary>
        /// Gets/Sets count of values calcualted from.
        /// </summary>
        [DataMember]
        public int Count { get; set; }
        /// <summary>
        /// Gets/Sets timestamp when the minimum value was measured.
        /// </summary>
        [DataMember]
        public DateTime? MinDateTime { get; set; }
        /// <summary>
        /// Gets/Sets timestamp when the maximum value was measured.
        /// </summary>
        [DataMember]
        public DateTime? MaxDateTime { get; set; }
        /// <summary>
        /// Gets/Sets timestamp of values calculated.
        /// </summary>
        [DataMember]
        public DateTime? Timestamp { get; set; }
        /// <summary>
        /// Gets/Sets name of the time frame used to calculate the base values.
        /// </summary>
        [DataMember]
        public string TimeFrameName { get; set; }

        /// <summary>
        /// For logging only. Null values print as empty text, so a baseline with no data reads
        /// "Mean: , StdDev: , Min: , Max: , Count: 0, ...". Dates use the current culture.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "Mean: {0}, StdDev: {1}, Min: {2}, Max: {3}, Count: {4}, MinDateTime: {5}, MaxDateTime: {6}, Timestamp: {7}, TimeFrameName: {8}",
                Mean, StdDev, Min, Max, Count, MinDateTime, MaxDateTime, Timestamp, TimeFrameName);
        }
    }
}
