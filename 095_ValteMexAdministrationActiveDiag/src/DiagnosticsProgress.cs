/*
 * Progress report that also carries the customer issues found and flags for global and main-poller
 * issues. The data member names match the JSON keys that DiagnosticsProgressJsonConverter reads.
 */
using System.Runtime.Serialization;
using ValteMex.Administration.Contract;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;

namespace ValteMex.Administration.ActiveDiagnosticsManager
{
    public class DiagnosticsProgress : Progress
    {
        [DataMember(Name = "customerIssues")]
        public ICustomerIssue[] CustomerIssues { get; set; }

        [DataMember(Name = "isGlobalIssue")]
        public bool IsGlobalIssue { get; set; }

        [DataMember(Name = "isMainPollerIssue")]
        public bool IsMainPollerIssue { get; set; }
    }
}
