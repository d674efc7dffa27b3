/*
 * Publishes the event-type numbers that notifications are tagged with, such as the second argument
 * of each AllNotifications descriptor. These are expression-bodied properties, not const fields,
 * so they cannot appear in switch case labels or attribute arguments.
 */
namespace ValteMex.Orion.LogMgmt.Common.Notifications
{
    public static class EventTypes
    {
        public static int OrionLogUnmonitoredNode => 6600;
        public static int OrionLogDuplicateMapping => 6601;
        public static int OrionLogUnlicensedLogSourceType => 6602;
        public static int OrionLogUnmonitoredLogNode => 6603;
        public static int OrionLogServiceWarning => 1001;
        public static int OrionLogServiceCritical => 1002;
        public static int OrionLogLicensing => 6610;
        public static int OrionLogSecureSyslogServiceError => 6611;
        public static int OrionLogAlertIndicationDropped => 6620;
        public static int OrionLogRegexTimedOut => 6621;
        public static int OrionLogRuleInitializationFailed => 6622;
        public static int OrionLogFieldInitializationFailed => 6623;
        public static int OrionLogRuleMigrationCompleted => 6624;
        public static int OrionLogEnsurePartitionsFailed => 6625;
    }
}
