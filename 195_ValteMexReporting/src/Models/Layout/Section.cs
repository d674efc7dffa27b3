/*
 * Serializable report section that pairs an identifying Guid with a border style and an array of
 * columns.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Reporting.Models.Styles;

namespace ValteMex.Reporting.Models.Layout
{
    [DataContract]
    public class Section
    {
        [DataMember]
        public Guid RefId { get; set; }
        [DataMember]
        public BorderStyling BorderStyle { get; set; }
        [DataMember]
        public SectionColumn[] Columns { get; set; }
    }
}
