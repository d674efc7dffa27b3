/*
 * Serializable page settings: size, orientation and publishing type as free-form strings, and a
 * numeric width and height in whatever the Units string names; every member is optional, so
 * omitted dimensions read as zero.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Layout
{
    [DataContract]
    public class PageLayout
    {
        [DataMember(IsRequired = false)]
        public String Size { get; set; }
        [DataMember(IsRequired = false)]
        public String Orientation { get; set; }
        [DataMember(IsRequired = false)]
        public String PublishingType { get; set; }

        [DataMember(IsRequired = false)]
        public Int32 Width { get; set; }
        [DataMember(IsRequired = false)]
        public Int32 Height { get; set; }
        [DataMember(IsRequired = false)]
        public String Units { get; set; }
    }
}
