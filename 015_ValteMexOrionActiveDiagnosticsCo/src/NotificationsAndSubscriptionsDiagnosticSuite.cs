/*
 * Runs three primary-engine checks on the notification tables. Each runs one scalar query and
 * compares the result with a threshold field: the number of pending notifications, the highest
 * failed-delivery count of any subscription, and the oldest last successful delivery. Reaching a
 * threshold gives a warning that includes the value, and otherwise a fixed success message.
 */
namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    using System;
    using System.Data.SqlClient;
    using Common;
    using Common.ExecutionContext;
    using Strings;
    using ValteMex.Orion.Common;
    using ValteMex.Data.SQL;

    [DiagnosticSuite(typeof(Resources), nameof(Resources.NotificationsAndSubscriptionsDiagnosticSuiteName), EngineOptions = SuiteExecutionEngineOptions.RequiresPrimaryEngine, ExecutionOptions = SuiteExecutionScenarioOptions.Migration | SuiteExecutionScenarioOptions.SuiteForApiMigration)]
    public class NotificationsAndSubscriptionsDiagnosticSuite : DiagnosticSuite
    {
        /// <summary>
        /// The comparison uses &gt;=, so 1000 pending rows warns and 999 does not.
        /// </summary>
        private const int MaxPendingNotifications = 1000;

        /// <summary>
        /// This is an instance field rather than a constant because a TimeSpan cannot be const.
        /// </summary>
        private readonly TimeSpan oldDeliveryThreshold = TimeSpan.FromDays(60);

        /// <summary>
        /// This is compared with the single highest FailedDeliveryAttempts value, not a total
        /// across subscriptions.
        /// </summary>
        private const int FailedDeliveryAttemptsThreshold = 100000;

        [Diagnostic(typeof(Resources), nameof(Resources.NotificationsSubscriptions_CheckPendingNotificationsTest), DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection", Priority = 2)]
        public IDiagnosticResult CheckPendingNotifications()
        {
            using (var cmd = SqlHelper.GetTextCommand("SELECT COUNT(Id) FROM PendingNotifications"))
            {
                int count = (int)SqlHelper.ExecuteScalar(cmd);

                return count >= MaxPendingNotifications ? Warning(string.Format(Resources.NotificationsSubscriptions_QueueIsProbablyFullMessageFormat, count)) : Success(Resources.NotificationsSubscriptions_QueueIsNotFull);
            }
        }

        [Diagnostic(typeof(Resources), nameof(Resources.NotificationsSubscriptions_CheckFailedSubscriptionsTest), DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection", Priority = 2)]
        public IDiagnosticResult CheckFailedSubscriptions()
        {
            // COALESCE turns the NULL MAX of an empty Subscriptions table into 0, so the int cast
            // never sees DBNull.
            using (var cmd = SqlHelper.GetTextCommand("SELECT COALESCE(MAX(FailedDeliveryAttempts), 0) FROM Subscriptions"))
            {
                int count = (int)SqlHelper.ExecuteScalar(cmd);

                return count >= FailedDeliveryAttemptsThreshold ? Warning(string.Format(Resources.NotificationsSubscriptions_BigNumberOfFailedNotificationDeliveryMessageFormat, count)) : Success(Resources.NotificationsSubscriptions_NoSubscriptionsWithHighNumberOfFailures);
            }
        }

        [Diagnostic(typeof(Resources), nameof(Resources.NotificationsSubscriptions_CheckOutdatedSubscriptionsTest), DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection", Priority = 2)]
        public IDiagnosticResult CheckOutdatedSubscriptions()
        {
            // Only subscriptions that have delivered at least once are considered. When there are
            // none, GETDATE() is returned, so the check passes.
            using (var cmd = SqlHelper.GetTextCommand("SELECT COALESCE(MIN(LastSuccessfulDelivery), GETDATE()) FROM Subscriptions WHERE LastSuccessfulDelivery IS NOT NULL"))
            {
                DateTime minDate = (DateTime)SqlHelper.ExecuteScalar(cmd);

                // For example, an oldest delivery 61 days ago plus the 60-day threshold is still
                // earlier than now, so it warns and shows that date.
                return minDate + oldDeliveryThreshold < DateTime.UtcNow ? Warning(string.Format(Resources.NotificationsSubscriptions_PossiblyOutdatedSubscriptionMessageFormat, minDate)) : Success(Resources.NotificationsSubscriptions_NoOutdatedSubscription);
            }
        }
    }
}
