/*
 * Serializable report definition that gathers data sources, time frames, page layout, header,
 * sections, footer, descriptive strings and configuration data into one contract, plus a smaller
 * override contract carrying only data sources and time frames. Only members marked as data
 * members travel through data contract serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Layout;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Reporting.Models.Timing;

namespace ValteMex.Reporting.Models
{
    [DataContract]
    public class Report
    {
        [DataMember] public DataSource[] DataSources { get; set; }
        [DataMember] public TimeFrame[] TimeFrames { get; set; }
        [DataMember] public PageLayout PageLayout { get; set; }
        [DataMember] public Header Header { get; set; }
        [DataMember] public Section[] Sections { get; set; }
        [DataMember] public Footer Footer { get; set; }
        [DataMember] public String Name { get; set; }
        [DataMember] public String Description { get; set; }
        /// <summary>
        /// Not a data member, so data contract serialization neither writes nor reads it, and a
        /// deserialized report has it false.
        /// </summary>
        public Boolean IsFavorite { get; set; }
        [DataMember] public String Category { get; set; }
        [DataMember] public String ModuleTitle { get; set; }
        [DataMember] public String LimitationCategory { get; set; }

        /// <summary>
        /// Also outside the contract, so deserialization leaves it null and callers must check
        /// before use.
        /// </summary>
        public Dictionary<string, object> CustomProperties { get; set; }

        [DataMember]
        public ConfigurationData[] Configs { set; get; }

        [DataMember]
        public Guid ReportGuid { get; set; }
        [DataMember(EmitDefaultValue = false, IsRequired = false)]
        public string[] SourceHash { get; set; }
        [DataMember]
        public string OrionFeatureName { get; set; }
        [DataMember]
        public string LicenseFeatureName { get; set; }
    }

    [DataContract]
    public class ReportOverride
    {
        [DataMember] public DataSource[] DataSources { get; set; }
        [DataMember] public TimeFrame[] TimeFrames { get; set; }
    }
}
