/*
 * Provides a manually run diagnostic that counts the distinct alert actions recorded as failed in
 * the alert history view and, if there are any, returns a warning listing the action and alert
 * pairs with the most failures. GetFailedAlerts runs the count query first. Only a nonzero count
 * triggers the second query, whose rows are streamed by an iterator and formatted into tab-aligned
 * text blocks. Each query creates and disposes its own connection through DatabaseFunctions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ExecutionContext = ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;

[assembly: ValteMex.Orion.ActiveDiagnostics.Common.DiagnosticPlugin("Core")]

namespace ValteMex.Orion.ActiveDiagnostics.Alerts
{
    /// <summary>
    /// One row of the grouped failure query, filled by column position in
    /// GetTopFiveMostFailedActions.
    /// </summary>
    public class AlertInfo
    {
        public int ActionId { get; set; }
        public int AlertId { get; set; }
        public string AlertName { get; set; }
        /// <summary>
        /// Number of ActionFailed history rows in this action, alert and name group.
        /// </summary>
        public int CountOfFailedActions { get; set; }
    }

    [DiagnosticSuite(typeof(Resources), "AlertsSuite_Name")]
    public class AlertsSuite : DiagnosticSuite
    {
        /// <summary>
        /// Aligns the values in each record, with fewer tabs after the longer labels.
        /// </summary>
        private const char TabChar = '\t';
        private static readonly Log Log = new Log(typeof(AlertsSuite));
        private static readonly string NewLine = Environment.NewLine;

        [Diagnostic(typeof(Resources), "AlertsSuite_FailedAlertsCountTestName", ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.Manual)]
        public IDiagnosticResult GetFailedAlerts()
        {
            string successMessage = Resources.AlertsSuite_FailedAlertsCountCheckMessage;

            // This counts distinct action IDs, not failure events: one action that failed ten
            // times gives 1.
            int failedActionsCount = GetActionFailedAlertsCount();
            if (failedActionsCount != 0)
            {
                // The table query runs only on this branch, so the second database round trip
                // happens only when a warning is returned.
                return Warning(successMessage + NewLine + NewLine + FormatFailedAlertsTable(), failedActionsCount);
            }
            return Success(successMessage, failedActionsCount);
        }

        private string FormatFailedAlertRecord(AlertInfo record)
        {
            // A null record becomes an empty string, which would leave a blank entry in the joined
            // table.
            if (record == null)
            {
                return string.Empty;
            }

            return string.Format("Alert ID:{0}{1}{2}{3}{4}",
                TabChar, TabChar, TabChar, record.AlertId, NewLine) +
                   string.Format("Alert Name:{0}{1}{2}{3}",
                TabChar, TabChar, record.AlertName, NewLine) +
                   string.Format("Action ID:{0}{1}{2}{3}",
                TabChar, TabChar, record.ActionId, NewLine) +
                   string.Format("Count of Failed Actions:{0}{1}{2}",
                TabChar, record.CountOfFailedActions, NewLine);
        }

        private string FormatFailedAlertsTable()
        {
            IEnumerable<AlertInfo> entries = GetTopFiveMostFailedActions();
            // Join enumerates the lazy iterator to the end, which disposes its reader, command and
            // connection.
            string s = string.Join(NewLine, entries.Select(a => FormatFailedAlertRecord(a)));
            return s;
        }

        /// <summary>
        /// Because this is an iterator, no connection is created until enumeration begins, and the
        /// using blocks are disposed when enumeration ends.
        /// </summary>
        private IEnumerable<AlertInfo> GetTopFiveMostFailedActions()
        {
            using (SqlConnection dbConnection = DatabaseFunctions.CreateConnection())
            using (var command = new SqlCommand(@"SELECT TOP 5 ActionId, AlertId, [Name], COUNT(*) AS [Count of Failed Actions]
                                  FROM dbo.AlertHistoryView
                                  WHERE EventTypeWord = 'ActionFailed'
                                  GROUP BY ActionID, AlertID, [Name]
                                  ORDER BY [Count of Failed Actions] DESC", dbConnection))
            using (IDataReader reader = SqlHelper.ExecuteReader(command))
            {
                while (reader.Read())
                {
                    yield return new AlertInfo { ActionId = reader.GetInt32(0), AlertId = reader.GetInt32(1), AlertName = reader.GetString(2), CountOfFailedActions = reader.GetInt32(3) };
                }
            }
        }

        private int GetActionFailedAlertsCount()
        {
            using (SqlConnection dbConnection = DatabaseFunctions.CreateConnection())
            using (var command = new SqlCommand(@"SELECT COUNT(DISTINCT ActionId)
                                   FROM dbo.AlertHistoryView
                                   WHERE EventTypeWord = 'ActionFailed'", dbConnection))
            {
                try
                {
                    // COUNT returns an int even when no rows match, so the cast gives 0 rather
                    // than failing on null.
                    return (int)command.ExecuteScalar();
                }
                catch (Exception e)
                {
                    // The exception is logged and then rethrown with its original stack trace, so
                    // the caller still sees the failure.
                    Log.Error("Error occured during query execution: " + e);
                    throw;
                }
            }
        }
    }
}
