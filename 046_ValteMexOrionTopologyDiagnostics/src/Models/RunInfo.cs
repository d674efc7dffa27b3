/*
 * Serializable request data naming a test and its source and destination node ids;
 * RunInfoExtensions turns it into a TestRunInfo.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.Models
{
    [Serializable]
    [DataContract]
    public class RunInfo
    {
        [DataMember]
        public string TestId { get; set; }

        [DataMember]
        public int SourceNodeId { get; set; }

        [DataMember]
        public int DestinationNodeId { get; set; }
    }
}
