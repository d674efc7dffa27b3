using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [DataContract(Name = "ReportJobData", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Serializable]
    public class ReportJobData
    {
        /// <summary>
        /// Takes one placeholder. For example, 7 gives "ReportJobData-7".
        /// </summary>
        public const string JobNamingPattern = "ReportJobData-{0}";

        [DataMember]
        public int ReportId { get; set; }

        [DataMember]
        public List<JobData> JobsData { get; set; }

        /// <summary>
        /// Display name of report job, useful for the log files to be able quickly identify the job.
        /// </summary>
        [DataMember]
        public String JobsDisplayName { get; set; }
    }
}
