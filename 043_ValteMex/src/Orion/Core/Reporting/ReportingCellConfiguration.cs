/*
 * Serializable bundle of what a report cell needs: its layout cell, configuration data, data
 * source and time frame; as a DataContract, only the DataMember properties are serialized.
 */
using System.Runtime.Serialization;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Layout;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Reporting.Models.Timing;

namespace ValteMex.Orion.Core.Reporting
{
    [DataContract]
    public class ReportingCellConfiguration
    {
        [DataMember]
        public SectionCell SectionCell { get; set; }

        [DataMember]
        public ConfigurationData ConfigurationData { get; set; }

        [DataMember]
        public DataSource DataSource { get; set; }

        [DataMember]
        public TimeFrame TimeFrame { get; set; }
    }
}
