/*
 * Data contract configuration, derived from ConfigurationData, that holds titles, a resource file
 * name, name-value settings and a parent view type. Every property is marked for serialization.
 */
namespace ValteMex.Orion.Core.Reporting.Models.WebResource
{
    using System.Runtime.Serialization;

    using ValteMex.Reporting.Models.Data;

	[DataContract]
    public class WebResourceConfiguration : ConfigurationData
    {
        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string SubTitle { get; set; }

        [DataMember]
        public string ResourceFile { get; set; }

        [DataMember]
        public ContextValue[] Settings { get; set; }

        [DataMember]
        public string ParentViewType { get; set; }
    }
}
