/*
 * Serializable data contract for one diagnostic test result. ActiveDiagnosticsExporter writes it
 * to JSON and HTML, and UpdateBroker pushes it to clients. DbPoller decides when to publish it
 * from TestId and EndDate.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Models
{
    [Serializable]
    [DataContract]
    public class ActiveDiagnosticResult
    {
        [DataMember]
        public string TestId { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string DisplayNameInDefaultLocale { get; set; }

        [DataMember]
        public DiagnosticStatus Status { get; set; }

        /// <summary>
        /// DbPoller publishes a TestId it already tracks again only when this value is later than
        /// the one it stored.
        /// </summary>
        [DataMember]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// The value is fixed to Orion and its setter ignores input, so deserialization can't change it.
        /// </summary>
        [DataMember]
        public string Category { get { return "Orion"; } private set { } }

        [DataMember]
        public TimeSpan Duration { get; set; }

        [DataMember]
        public bool IsRunning { get; set; }

        [DataMember]
        public string Explanation { get; set; }

        [DataMember]
        public string Resolution { get; set; }

        /// <summary>
        /// Excluded from data-contract serialization. UpdateBroker reads it as a JSON array whose
        /// first two numbers are the source and destination node ids.
        /// </summary>
        [IgnoreDataMember]
        public string InputData { get; set; }
    }
}
