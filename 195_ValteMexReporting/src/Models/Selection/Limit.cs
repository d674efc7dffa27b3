using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ValteMex.Reporting.Models.Selection
{
    /// <summary>
    /// Limits the number of returned items; Mode decides whether Count or Percentage applies.
    /// </summary>
    [DataContract]
    public class Limit
    {
        /// <summary>
        /// Count mode limits returned items by using Count
        /// </summary>
        [DataMember]
        public LimitMode Mode { get; set; }

        /// <summary>
        /// Count is absolute number of returned items (=limit)
        /// </summary>
        [DataMember]
        public int? Count { get; set; }

        /// <summary>
        /// Number of returned items is percentage of total number of items
        /// </summary>
        [DataMember]
        public int? Percentage { get; set; }
        
        /// <summary>
        /// Has no DataMember, so data-contract serialization does not include it.
        /// </summary>
        public bool Distinct { get; set; }

        /// <summary>
        /// Output is filtered by OrionServerIDs
        /// </summary>
        [DataMember]
        public string OrionServerIDsToIgnore { get; set; }
    }
}
