using System.Runtime.Serialization;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Models.Charts
{
    /// <summary>
    /// Configuration of a data in series
    /// </summary>
    [DataContract]
    public class DataSeriesConfiguration
    {
        /// <summary>
        /// No doc comment; the Id is serialized with the other series settings.
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// Field to get data from
        /// </summary>
        [DataMember]
        public Field Field { get; set; }

        /// <summary>
        /// Field to get date and time from
        /// </summary>
        [DataMember]
        public Field TimeField { get; set; }

        /// <summary>
        /// Legend name
        /// </summary>
        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// Color set in serie
        /// </summary>
        [DataMember]
        public ColorMode ColorMode { get; set; }

        /// <summary>
        /// Color (OBSOLETE)
        /// </summary>
        [DataMember]
        public string CustomColorHexValue { get; set; }

        /// <summary>
        /// Aggregate mode in chart
        /// </summary>
        [DataMember]
        public AggregateMode AggregateMode { get; set; }

        /// <summary>
        /// Aggregate method used
        /// </summary>
        [DataMember]
        public Aggregate Aggregate { get; set; }

        /// <summary>
        /// Custom aggregate method used (for Enum.Custom)
        /// </summary>
        [DataMember]
        public string CustomAggregate { get; set; }

        /// <summary>
        /// Flag if trend line is displayed
        /// </summary>
        [DataMember]
        public bool ShowTrendLine { get; set; }

        /// <summary>
        /// Whether or not to display 95th percentile values
        /// </summary>
        [DataMember]
        public bool Show95thPercentile { get; set; }
    }
}
