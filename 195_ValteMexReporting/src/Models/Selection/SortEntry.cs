/*
 * Names a field by Guid and the direction in which to order by it.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Selection
{
    [DataContract]
    public class SortEntry
    {
        [DataMember]
        public Guid QFieldRefID { get; set; }

        [DataMember]
        public Ordering Direction { get; set; }
    }
}
