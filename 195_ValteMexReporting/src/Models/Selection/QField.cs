using System;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Selection
{
    /// <summary>
    /// Field as used in one query, with its own id and aggregation.
    /// </summary>
    [DataContract]
    public class QField
    {
        /// <summary>
        /// Unique field reference
        /// </summary>
        [DataMember]
        public Guid RefID { get; set; }

        /// <summary>
        /// Reference to BK.Field
        /// </summary>
        [DataMember]
        public FieldRef FieldRef { get; set; }

        /// <summary>
        /// Calculation applied to data from this field
        /// </summary>
        [DataMember]
        public Aggregate Aggregation { get; set; }

        /// <summary>
        /// Helper field marking this field only used in column mixins or
        /// other place which should be omitted from Output DataTable columns
        /// </summary>
        [DataMember]
        public bool IsHidden { get; set; }
    }
}
