using System.Runtime.Serialization;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Models.Charts
{
    /// <summary>
    /// Model of chart sorting
    /// </summary>
    [DataContract]
    public class ChartSortBy
    {
        /// <summary>
        /// Sorting field
        /// </summary>
        [DataMember]
        public Field Field { get; set; }

        /// <summary>
        /// Sorting order
        /// </summary>
        [DataMember]
        public Ordering Order { get; set; }
    }
}
