using System.Runtime.Serialization;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Models.Charts
{
    /// <summary>
    /// Model of Y-axis representing a data series
    /// </summary>
    [DataContract]
    public class YAxis
    {
        /// <summary>
        /// Y-axis name
        /// </summary>
        /// <remarks>Not used</remarks>
        [DataMember]
        public string DisplayName { get; set; }
        
        /// <summary>
        /// Field to take date and time from
        /// </summary>
        [DataMember]
        public Field TimeField { get; set; }

        /// <summary>
        /// Data series
        /// </summary>
        [DataMember]
        public DataSeriesConfiguration[] DataSeries { get; set; }

        /// <summary>
        /// Y-axis unit
        /// </summary>
        [DataMember]
        public string Unit { get; set; }

        /// <summary>
        /// Y-axis scale max
        /// </summary>
        [DataMember]
        public string ScaleMax { get; set; }

        /// <summary>
        /// Flag if sum of data series should be calculated and displayed in chart
        /// </summary>
        [DataMember]
        public bool ShowSumOfDataSeries { get; set; }

        /// <summary>
        /// How should the series be drawn in the chart?
        /// </summary>
        [DataMember]
        public SeriesType SeriesType { get; set; }
    }
}
