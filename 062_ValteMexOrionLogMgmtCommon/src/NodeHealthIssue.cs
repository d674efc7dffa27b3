/*
 * Defines a closed set of node health issues as shared read-only instances; the private
 * constructor lets only this class create them, so NotMonitored and NotLicensed are the only
 * values. Each pairs a message key with a localized message from Resources, an Error severity and
 * a priority, where NotMonitored's 1000 exceeds NotLicensed's 900.
 */
using ValteMex.Orion.LogMgmt.Common.Models.Enums;
using ValteMex.Orion.LogMgmt.Strings;

namespace ValteMex.Orion.LogMgmt.Common
{
    public class NodeHealthIssue
    {
        public static readonly NodeHealthIssue NotMonitored = new NodeHealthIssue("NotMonitoredHealthMessage", Resources.HealthStatus_NodeNotMonitored, HealthStatusSeverity.Error, 1000);
        public static readonly NodeHealthIssue NotLicensed = new NodeHealthIssue("NotLicensedHealthMessage", Resources.HealthStatus_NodeNotLicensed, HealthStatusSeverity.Error, 900);

        private NodeHealthIssue(string messageKey, string message, HealthStatusSeverity severity, int priority)
        {
            MessageKey = messageKey;
            Message = message;
            Severity = severity;
            Priority = priority;
        }

        public string MessageKey { get; private set; }
        public string Message { get; private set; }
        public HealthStatusSeverity Severity { get; private set; }
        public int Priority { get; private set; }
    }
}
