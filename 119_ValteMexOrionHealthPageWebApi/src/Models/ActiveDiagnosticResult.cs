/*
 * Data contract for one diagnostic test's outcome on one server, identified by the read-only
 * ServerId and TestId set in the constructor. JobId is excluded from serialization, and Json.NET
 * honours the same attributes, so it is left out of the JSON pushed to clients.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.HealthPage.WebApi.Models
{
    [Serializable, DataContract]
    public class ActiveDiagnosticResult
    {
        [DataMember] public readonly int ServerId;

        [DataMember] public readonly string TestId;
        [DataMember] public int Priority { get; set; }
        [DataMember] public string Category { get; set; }
        [DataMember] public string DisplayName { get; set; }
        [DataMember] public string DisplayNameInDefaultLocale { get; set; }
        [DataMember] public DiagnosticStatus Status { get; set; }
        [DataMember] public DateTime EndDate { get; set; }
        [DataMember] public TimeSpan Duration { get; set; }
        [DataMember] public bool IsSilenced { get; set; }

        [DataMember] public bool IsRunning { get; set; }

        [IgnoreDataMember] public Guid JobId { get; set; }

        public ActiveDiagnosticResult(int serverId, string testId)
        {
            ServerId = serverId;
            TestId = testId;
        }
    }
}
