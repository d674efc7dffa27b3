/*
 * Describes a scheduled report job as a data contract: its identity, owning account, engine,
 * schedules, actions to run, the reports and URLs it covers, and when it last ran. ReportTuple
 * pairs a report ID with a title for the Reports list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Actions;

namespace ValteMex.Orion.Core.Common.Models
{
    [DataContract(Name = "ReportJobConfiguration", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Serializable]
    public class ReportJobConfiguration
    {          
        /// <summary>
        /// Strings start empty and Reports and Urls start as empty lists, so callers can append
        /// without null checks. Schedules and Actions stay null, Enabled is false, and ReportJobID
        /// and WebsiteID are 0.
        /// </summary>
        public ReportJobConfiguration()
        {
            Description = String.Empty;
            EngineId = 0;
            Name = String.Empty;
            Reports = new List<ReportTuple>();
            Urls = new List<string>();
            LastRun = null;
        }

        /// <summary>
        /// Takes two String.Format arguments, so String.Format(JobNamingPattern, 5, "a") gives
        /// "ReportJob-5_a".
        /// </summary>
        public const string JobNamingPattern = "ReportJob-{0}_{1}";

        [DataMember]
        public int ReportJobID { get; set; }

        [DataMember]
        public string AccountID { get; set; }

        [DataMember]
        public int EngineId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public bool Enabled { get; set; }

        [DataMember]
        public DateTime? LastRun { get; set; }

        [DataMember]
        public List<ReportSchedule> Schedules { get; set; }

        [DataMember]
        public List<ActionDefinition> Actions { get; set; }

        [DataMember]
        public List<ReportTuple> Reports { get; set; }

        [DataMember]
        public int WebsiteID { get; set; }

        [DataMember]
        public List<string> Urls { get; set; }
    }

    [DataContract]
    public class ReportTuple
    {
        [DataMember]
        public int ID { get; set; }
        [DataMember]
        public string Title { get; set; }
    }
}
