namespace ValteMex.Orion.Core.Common.Notification
{
    /// <summary>
    /// AlertNotification related constants
    /// </summary>
    public class AlertNotificationConstants
    {
        /// <summary>
        /// Name of performance counters category for alert notifications
        /// </summary>
        public const string PerformanceCountersCategory = "ValteMex Alert Engine";

        /// <summary>
        /// Counters contains essential informations about count of new alerts sent per seconds.
        /// </summary>
        public const string PerformanceCountersNotificationsPerSecondName = @"Alert Indications Sent / sec";
    }
}
