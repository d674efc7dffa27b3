/*
 * Serializable footer settings: visibility plus switches for timestamp, page number and custom
 * text, and the text itself; every member is optional, so an omitted one reads as false or null.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Layout
{
    [DataContract]
    public class Footer
    {
        [DataMember(IsRequired = false)]
        public Boolean Visible { get; set; }
        [DataMember(IsRequired = false)]
        public Boolean ShowTimestamp { get; set; }
        [DataMember(IsRequired = false)]
        public Boolean ShowPageNumber { get; set; }
        [DataMember(IsRequired = false)]
        public Boolean ShowCustomText { get; set; }
        [DataMember(IsRequired = false)]
        public String CustomText { get; set; }
    }
}
