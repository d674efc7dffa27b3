using System;

namespace ValteMex.Orion.Core.Common.Models.Thresholds
{
    /// <summary>
    /// Value with timestamp.
    /// </summary>
    public class StatisticalData
    {
        /// <summary>
        /// These are plain public fields with no data contract attributes. A new instance holds 0
        /// and DateTime.MinValue.
        /// </summary>
        public double Value;

        public DateTime Date;
    }
}
