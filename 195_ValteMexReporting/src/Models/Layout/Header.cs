/*
 * Serializable header settings holding a visibility flag, title, subtitle and logo string; every
 * member is optional, so an omitted one reads as false or null.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Layout
{
    [DataContract]
    public class Header
    {
        [DataMember(IsRequired = false)]
        public Boolean Visible { get; set; }
        [DataMember(IsRequired = false)]
        public String Title { get; set; }
        [DataMember(IsRequired = false)]
        public String SubTitle { get; set; }
        [DataMember(IsRequired = false)]
        public String Logo { get; set; }
    }
}
