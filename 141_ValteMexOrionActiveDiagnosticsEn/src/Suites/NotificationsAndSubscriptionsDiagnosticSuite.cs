/*
 * Checks notification and subscription health with three scalar SQL queries, comparing each result
 * with a fixed threshold. Too many pending notifications, a subscription with very many failed
 * delivery attempts, or an oldest successful delivery more than 60 days back gives a Warning, and
 * anything else gives a Success. Every test depends on the database latency check, and the suite
 * runs only on the primary engine.
 */
using System;

using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    [DiagnosticSuite(typeof(Resources), "NotificationsAndSubscriptionsDiagnosticSuiteName",
        EngineOptions = SuiteExecutionEngineOptions.Primary,
        ExecutionOptions = SuiteExecutionScenarioOptions.Server|SuiteExecutionScenarioOptions.UI)]
    public class NotificationsAndSubscriptionsDiagnosticSuite : DiagnosticSuite
    {
        /// <summary>
        /// Both count thresholds are inclusive: 1000 pending notifications warns, while 999 passes.
        /// </summary>
        private const int MaxPendingNotifications = 1000;
        private const int FailedDeliveryAttemptsThreshold = 100000;
        /// <summary>
        /// The oldest successful delivery must be more recent than this span, or the
        /// outdated-subscription check warns.
        /// </summary>
        private readonly TimeSpan oldDeliveryThreshold = TimeSpan.FromDays(60.0);

        [Diagnostic(typeof(Resources), "NotificationsSubscriptions_CheckPendingNotificationsTest", DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck", Priority = 2)]
        public IDiagnosticResult CheckPendingNotifications()
        {
            using (var command = SqlHelper.GetTextCommand("SELECT COUNT(Id) FROM PendingNotifications"))
            {
                // COUNT always returns exactly one integer row, so this cast also holds for an
                // empty table, which gives 0 and a Success.
                int count = (int)SqlHelper.ExecuteScalar(command);
                return count >= MaxPendingNotifications
                    ? Warning(string.Format(Resources.NotificationsSubscriptions_QueueIsProbablyFullMessageFormat, count))
                    : Success(Resources.NotificationsSubscriptions_QueueIsNotFull);
            }
        }

        [Diagnostic(typeof(Resources), "NotificationsSubscriptions_CheckFailedSubscriptionsTest", DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck", Priority = 2)]
        public IDiagnosticResult CheckFailedSubscriptions()
        {
            // COALESCE turns the MAX of an empty table, which is NULL, into 0, so the int cast
            // never meets a database null and an empty table passes.
            using (var command = SqlHelper.GetTextCommand("SELECT COALESCE(MAX(FailedDeliveryAttempts), 0) FROM Subscriptions"))
            {
                int count = (int)SqlHelper.ExecuteScalar(command);
                return count >= FailedDeliveryAttemptsThreshold
                    ? Warning(string.Format(Resources.NotificationsSubscriptions_BigNumberOfFailedNotificationDeliveryMessageFormat, count))
                    : Success(Resources.NotificationsSubscriptions_NoSubscriptionsWithHighNumberOfFailures);
            }
        }

        [Diagnostic(typeof(Resources), "NotificationsSubscriptions_CheckOutdatedSubscriptionsTest", DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck", Priority = 2)]
        public IDiagnosticResult CheckOutdatedSubscriptions()
        {
            // Subscriptions that never delivered are excluded; when none remain, GETDATE() is
            // returned instead, so the check succeeds.
            using (var command = SqlHelper.GetTextCommand("SELECT COALESCE(MIN(LastSuccessfulDelivery), GETDATE()) FROM Subscriptions WHERE LastSuccessfulDelivery IS NOT NULL"))
            {
                DateTime count = (DateTime)SqlHelper.ExecuteScalar(command);
                // Example: an oldest delivery 61 days ago plus 60 days still lies in the past,
                // giving a Warning, while one 59 days ago passes.
                return count + this.oldDeliveryThreshold < DateTime.UtcNow
                    ? Warning(string.Format(Resources.NotificationsSubscriptions_PossiblyOutdatedSubscriptionMessageFormat, count))
                    : Success(Resources.NotificationsSubscriptions_NoOutdatedSubscription);
            }
        }
    }
}
