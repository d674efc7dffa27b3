/*
 * Serializable section cell holding Guid references named for a configuration, a time frame and a
 * data selection, alongside its render provider name, display name and inline configuration data.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Reporting.Models.Data;

namespace ValteMex.Reporting.Models.Layout
{
    [DataContract]
    public class SectionCell
    {
        [DataMember]
        public Guid RefId { get; set; }
        [DataMember]
        public Guid ConfigId { get; set; }
        [DataMember]
        public Guid TimeframeRefId { get; set; }
        [DataMember]
        public Guid DataSelectionRefId { get; set; }
        [DataMember]
        public string RenderProvider { get; set; }
        [DataMember]
        public string DisplayName { get; set; }
        [DataMember]
        public ConfigurationData Config { get; set; }
    }
}
