/*
 * Registers this suite under the plugin name "SRM" and defines three diagnostics, each marked with
 * a Diagnostic attribute that names the check it depends on. Two of them open a new
 * information-service proxy, query the storage arrays, and add one report line for each array that
 * fails the check. A non-empty report becomes a Warning or Failure, an empty or null table becomes
 * a Warning, and any exception while connecting or querying becomes a Failure. The third
 * diagnostic reads one database setting.
 */
[assembly: ValteMex.Orion.ActiveDiagnostics.Common.DiagnosticPlugin("SRM")]

namespace ValteMex.Orion.ActiveDiagnostics.SRM
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.Linq;
    using System.Text;

    using ActiveDiagnostics.Common;
    using ActiveDiagnostics.Strings;

    using ValteMex.Data.SQL;
    using Core.Common;
    using Core.Common.Swis;
    using ExecutionContext = ActiveDiagnostics.Common.ExecutionContext;

    [DiagnosticSuite(typeof(Resources), "SrmSuite_Name")]
    public class SrmSuite : DiagnosticSuite
    {
        /// <summary>
        /// Only ID and DisplayName are selected, because the licence check needs nothing more to
        /// match arrays against the licensed list and to name them in the report.
        /// </summary>
        private const string ArrayInfoForLicenceQuery = "SELECT ID, DisplayName FROM Orion.SRM.StorageArrays;";

        private const string StorageArraysSwisEntityName = "Orion.SRM.StorageArrays";

        /// <summary>
        /// This verb is invoked on the storage-array entity, and its result is read as a list of
        /// array IDs held as strings.
        /// </summary>
        private const string StorageArraysGetLicenceVerb = "GetLicensedArrays";

        /// <summary>
        /// A new set of three items is yielded on every enumeration, so the inner loop of
        /// LastPollDateCheck rebuilds them for each row. Each item pairs a label with the names of
        /// two result columns. Those names must match columns selected in
        /// ArrayInfoForPollDateQuery, or the DataRow indexer throws.
        /// </summary>
        private IEnumerable<IntervalItem> LastPollItemsToCheck
        {
            get
            {
                yield return new IntervalItem { Name = "Capacity", IntervalName = "RediscoveryInterval", LastPollTimeName = "LastCapacityPollTime"};
                yield return new IntervalItem { Name = "Performance", IntervalName = "StatCollection", LastPollTimeName = "LastPerformancePollTime"};
                yield return new IntervalItem { Name = "Topology", IntervalName = "TopologyInterval", LastPollTimeName = "LastTopologyPollTime"};
            }
        }

        /// <summary>
        /// The columns must cover every IntervalName and LastPollTimeName yielded by
        /// LastPollItemsToCheck, plus ID and DisplayName for the report.
        /// </summary>
        private const string ArrayInfoForPollDateQuery = "SELECT ID, DisplayName,\r\nRediscoveryInterval, StatCollection, TopologyInterval,\r\nLastCapacityPollTime, LastPerformancePollTime, LastTopologyPollTime\r\nFROM Orion.SRM.StorageArrays;";

        [Diagnostic(typeof(Resources), "SrmSuite_LastPollDateCheck",
            DependsOn = "SWISDiagnosticSuite.VerifySwisV3Connections")]
        public IDiagnosticResult LastPollDateCheck()
        {
            DataTable table;
            try
            {
                using (SwisConnectionProxyFactory proxyFactory = new SwisConnectionProxyFactory())
                {
                    using (IInformationServiceProxy2 serviceProxy = proxyFactory.Create())
                    {
                        table = serviceProxy.Query(ArrayInfoForPollDateQuery);
                    }
                }
            }
            catch (Exception exception)
            {
                return Failure(string.Format(Resources.SWISConnectionFailureMessage, exception.Message));
            }

            // An empty inventory gives a Warning rather than Success, so "nothing to check" stays
            // visible.
            if (table == null || table.Rows.Count == 0)
            {
                return Warning(Resources.SrmSuite_NoStorageArraysToCheck);
            }

            StringBuilder builder = new StringBuilder();
            // Each failing pair of row and interval adds its own line, so one array can appear up
            // to three times. An example line is "Capacity <message> Storage Array: A (ID: 5).".
            foreach (DataRow row in table.Rows.Cast<DataRow>())
            {
                foreach (IntervalItem intervalItem in LastPollItemsToCheck)
                {
                    if (!IsArrayLastPollDateOk(row[intervalItem.IntervalName], row[intervalItem.LastPollTimeName]))
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture,
                            "{0} {1} Storage Array: {2} (ID: {3}).{4}",
                            intervalItem.Name,
                            Resources
                                .SrmSuite_DataAreNotPolled,
                            row["DisplayName"],
                            row["ID"],
                            Environment.NewLine);
                    }
                }
            }
            // The summary text goes after a blank line, and only when at least one line was added.
            // Otherwise every array is within all of its intervals.
            if (builder.Length > 0)
            {
                builder.AppendLine();
                builder.Append(Resources.SrmSuite_SomeOfArraysNotPollingMsg);

                var someOfNotPolling = Warning(builder.ToString());
                someOfNotPolling.Resolution = Resources.SrmSuite_SomeOfArraysNotPollingResolution;
                return someOfNotPolling;
            }
            return Success();
        }

        /// <summary>
        /// The interval is read as minutes. For example, with an interval of 10, a last poll at
        /// 12:00 and UtcNow at 12:15, the threshold is 12:05. Since 12:00 is earlier than 12:05,
        /// the method returns false. A null or DBNull in either value also returns false, so a
        /// missing interval or poll time is reported as not polled.
        /// </summary>
        private bool IsArrayLastPollDateOk(object pollInterval, object lastPollTime)
        {
            if (pollInterval == null || lastPollTime == null || pollInterval == DBNull.Value || lastPollTime == DBNull.Value)
            {
                return false;
            }

            int intervalInMinutes = Convert.ToInt32(pollInterval);
            DateTime earliestTimeWithinInterval = Convert.ToDateTime(lastPollTime);
            DateTime latestTimeStillNotPolled = DateTime.UtcNow - TimeSpan.FromMinutes(intervalInMinutes);
            if (earliestTimeWithinInterval < latestTimeStillNotPolled)
            {
                return false;
            }
            return true;
        }

        [Diagnostic(typeof(Resources), "SrmSuite_CheckArraysLicence",
            DependsOn = "SWISDiagnosticSuite.VerifySwisV3Connections")]
        public IDiagnosticResult CheckArraysLicence()
        {
            List<string> licenseArrayIds = null;
            DataTable table;
            try
            {
                using (SwisConnectionProxyFactory proxyFactory = new SwisConnectionProxyFactory())
                {
                    using (IInformationServiceProxy2 proxy = proxyFactory.Create())
                    {
                        // The licence list is fetched before the array query on the same proxy. A
                        // failure in either step is handled by the single catch below.
                        licenseArrayIds =
                            proxy.Invoke<List<string>>(StorageArraysSwisEntityName, StorageArraysGetLicenceVerb);
                        table = proxy.Query(ArrayInfoForLicenceQuery);
                    }
                }
            }
            catch (Exception exception)
            {
                return Failure(string.Format(Resources.SWISConnectionFailureMessage, exception.Message));
            }

            // This check comes before the licence check, so having no arrays gives a Warning even
            // if no licence list was returned.
            if (table == null || table.Rows.Count == 0)
            {
                return Warning(Resources.SrmSuite_NoStorageArraysToCheck);
            }

            // An empty licence list counts as a Failure, not as "every array unlicensed", because
            // otherwise every array would be reported.
            if (licenseArrayIds == null || licenseArrayIds.Count == 0)
            {
                return Failure(Resources.SrmSuite_CouldNotLoadLicense);
            }

            StringBuilder builder = new StringBuilder();
            foreach (DataRow row in table.Rows.Cast<DataRow>())
            {
                // IDs are compared as strings, because the licence list holds strings. A match
                // therefore depends on the ID's ToString form being equal to the licensed entry.
                string arrayId = row["ID"].ToString();
                if (!licenseArrayIds.Contains(arrayId))
                {
                    builder.AppendFormat(CultureInfo.InvariantCulture, "Storage Array: {0} (ID: {1}) {2}{3}",
                        row["DisplayName"], row["ID"],
                        Resources
                            .SrmSuite_ArrayIsNotLicenced,
                        Environment.NewLine);
                }
            }
            if (builder.Length > 0)
            {
                // The exceeded-licence message follows the last array line directly, with no blank
                // line, unlike the poll-date report.
                builder.AppendLine(Resources.SrmSuite_LicenseIsExceeded);
                var licenseIsExceeded = Failure(builder.ToString());
                licenseIsExceeded.Resolution = Resources.SrmSuite_ContactSwToUpgradeLicense;
                return licenseIsExceeded;
            }
            return Success();
        }

        private bool IsStmIntegrationEnabled()
        {
            using (var conn = DatabaseFunctions.CreateConnection())
            using (var stmConfigSetting = new SqlCommand(@"SELECT 1 FROM WebSettings WHERE SettingName = 'SRM.STMIntegrationEnabled' AND SettingValue = 'true'", conn))
            {
                // ExecuteScalar gives null when no row matches, so only a row with exactly that
                // name and the value 'true' counts as enabled.
                return stmConfigSetting.ExecuteScalar() != null;
            }
        }

        [Diagnostic(typeof(Resources), "SrmSuite_VerifyIsStmIntergrationDisabled", ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.Measurement, PreflightRole = ExecutionContext.PreflightSuiteRole.Check, DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult VerifyIsStmIntergrationDisabled()
        {
            // When integration is disabled, this diagnostic succeeds. When it is enabled, it
            // returns a Warning that carries its own resolution text.
            if (!IsStmIntegrationEnabled())
            {
                return Success(Resources.SrmSuite_STMIntegrationIsDisabled);
            }

            return WarningWithResolution(Resources.SrmSuite_STMIntergrationIsEnabled, Resources.SrmSuite_STMIntegrationIsEnabled_Resolution);
        }

        /// <summary>
        /// These are value-type records with one label and two column names, built only by
        /// LastPollItemsToCheck.
        /// </summary>
        private struct IntervalItem
        {
            public string Name { get; set; }
            public string IntervalName { get; set; }
            public string LastPollTimeName { get; set; }
        }
    }
}
