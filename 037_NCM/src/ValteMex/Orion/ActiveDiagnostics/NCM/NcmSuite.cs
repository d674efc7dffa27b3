/*
 * Runs diagnostic checks against the database and the local registry, each returning a diagnostic
 * result. Two checks time a single-row select from a table and warn when it takes 500 ms or more.
 * A third combines a flag from the settings table with a count of rows marked Baseline = 1 to
 * decide whether to warn about migration. A fourth reads the TFTP service's image path from the
 * registry and compares that file's version with a minimum. Every query goes through
 * ExecuteScalar, which gets a new connection from DatabaseFunctions.CreateConnection on each call
 * and disposes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using Microsoft.Win32;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Data.SQL;

[assembly: ValteMex.Orion.ActiveDiagnostics.Common.DiagnosticPlugin("NCM")]

namespace ValteMex.Orion.ActiveDiagnostics.NCM
{
    /// <summary>
    /// NCM specific diagnostics suite. Database queries are checked for time of execution.
    /// </summary>
    [DiagnosticSuite(typeof(Resources), nameof(Resources.NcmSuite_Name))]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    // ReSharper disable once InconsistentNaming
    public class NcmSuite : DiagnosticSuite
    {
        /// <summary>
        /// Setting name looked up by GetNcmSetting; if no row has this name, migration is treated
        /// as not done.
        /// </summary>
        private readonly string IsLegacyBaselineMigrated = "IsLegacyBaselineMigrated";
        /// <summary>
        /// Full path including the hive, the form Registry.GetValue expects; the service's
        /// ImagePath value is read from under this key.
        /// </summary>
        private const string TFTPKey = "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services\\ValteMex TFTP Server";

        /// <summary>
        /// First query against NCM database is validated.
        /// </summary>
        /// <returns>The result of the check.</returns>
        [Diagnostic(typeof(Resources), nameof(Resources.NcmSuite_SelectFromAudit),
            ExecutionOptions = SuiteExecutionScenarioOptions.RunOnAllNodes | SuiteExecutionScenarioOptions.RunOnConfigWizard,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult SelectFromAudit()
        {
            var query = "SELECT TOP 1 *  FROM NCM_Audit";
            var stopWath = new Stopwatch();
            stopWath.Start();
            // The returned row is discarded, and the timed span also covers creating and disposing
            // the connection, not only the query.
            ExecuteScalar(query);
            stopWath.Stop();
            // The threshold is inclusive: 500 ms gives a warning, 499 ms gives success.
            if (stopWath.ElapsedMilliseconds >= 500)
            {
                return Warning("Query took more than 500 ms");
            }
            return Success();
        }

        /// <summary>
        /// Second query against NCM database is validated.
        /// </summary>
        /// <returns>The result of the check.</returns>
        [Diagnostic(typeof(Resources), nameof(Resources.NcmSuite_SelectFromCfgArchive),
            ExecutionOptions = SuiteExecutionScenarioOptions.RunOnAllNodes | SuiteExecutionScenarioOptions.RunOnConfigWizard,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult SelectFromConfigArchive()
        {
            var query = "SELECT TOP 1 *  FROM NCM_ConfigArchive";
            var stopWath = new Stopwatch();
            stopWath.Start();
            ExecuteScalar(query);
            stopWath.Stop();
            if (stopWath.ElapsedMilliseconds >= 500)
            {
                return Warning("Query took more than 500 ms");
            }
            return Success();
        }

        /// <summary>
        /// Checks if there is at least one old baseline and no new baseline present.
        /// </summary>
        /// <returns>The result of the check.</returns>
        [Diagnostic(typeof(Resources), nameof(Resources.NcmSuite_BaselineMigrationStatus), 
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck",
            MinVersionString = "7.9",
            ExecutionOptions = SuiteExecutionScenarioOptions.RunOnPrimaryNode | SuiteExecutionScenarioOptions.RunOnAdditionalPollingEngine,
            KnowledgeBaseId = "MT122470")]
        public IDiagnosticResult IsBaselineMigrationRequired()
        {
            // Both lookups always run, so both queries add to the check's time even when the flag
            // alone would decide the outcome.
            bool isMigrationDone = GetNcmSetting(IsLegacyBaselineMigrated);
            int oldBaselineCount = GetOldBaselineCount();

            // Worked cases: flag false and count 3 gives a warning; flag true and count 3 gives
            // success; flag false and count 0 gives success.
            if (!isMigrationDone && oldBaselineCount > 0)
            {
                var warningResult = Warning(Resources.NcmBaseline_MirgationWarningMsg);
                // Set on the returned result as well, so the warning carries the knowledge base id
                // itself.
                warningResult.KnowledgeBaseId = "MT122470";
                return warningResult;
            }
            return Success();
        }

        /// <summary>
        /// Checks if the NCM specific version of TFTP Server is installed.
        /// </summary>
        /// <returns>The result of the check.</returns>
        [Diagnostic(typeof(Resources), nameof(Resources.NcmSuite_CheckTFTPVersion),
            ExecutionOptions = SuiteExecutionScenarioOptions.RunOnPollers | SuiteExecutionScenarioOptions.RunOnConfigWizard,
            EngineOptions = SuiteExecutionEngineOptions.RunOnOrion | SuiteExecutionEngineOptions.RunOnAdditionalOrion | SuiteExecutionEngineOptions.RunOnAPE)]
        public IDiagnosticResult CheckTFTPVersion()
        {
            try
            {
                // GetValue returns null when the key is missing, so ToString throws and the catch
                // turns that into a warning; a missing value yields the empty-string default,
                // which fails in GetVersionInfo. Trim removes quotes around the path.
                var tftpString = Registry.GetValue(TFTPKey, "ImagePath", string.Empty).ToString().Trim('\"');
                var versionInfo = FileVersionInfo.GetVersionInfo(tftpString);
                var isSuccess = new Version(versionInfo.FileVersion) >= new Version("11.1.0.195");
                return new DiagnosticResult()
                {
                    CurrentStatus = isSuccess ? DiagnosticStatus.Success : DiagnosticStatus.Failure,
                    Explanation = isSuccess ? Resources.NcmSuite_CheckTFTPVersion_Success : Resources.NcmSuite_CheckTFTPVersion_Failure
                };
            }
            catch (Exception ex)
            {
                // Any exception gives Warning rather than Failure, with the exception message
                // appended to the explanation.
                return new DiagnosticResult()
                {
                    CurrentStatus = DiagnosticStatus.Warning,
                    Explanation = Resources.NcmSuite_CheckTFTPVersion_Warning + ": " + ex.Message
                };
            }
        }

        private int GetOldBaselineCount()
        {
            string query = "SELECT COUNT(ConfigID) FROM [dbo].[NCM_ConfigArchive] WHERE Baseline = 1";
            // COUNT always returns exactly one row, so the scalar is never null here.
            int oldBaselineCount = Convert.ToInt32(ExecuteScalar(query));
            return oldBaselineCount;
        }

        private bool GetNcmSetting(string settingName)
        {
            string query = "SELECT SettingValue FROM [dbo].[NCM_NCMSettings] WHERE SettingName = @settingName";
            // The name is passed as a parameter rather than joined into the SQL text.
            var settingValue = ExecuteScalar(query, new SqlParameter("@settingName", settingName));
            if (settingValue == null)
            {
                return false;
            }
            // Convert.ToBoolean accepts a bool, a number (nonzero is true) or the strings
            // "True"/"False"; other values throw.
            return Convert.ToBoolean(settingValue);
        }

        private object ExecuteScalar(string sql, params SqlParameter[] parameters)
        {
            using (var conn = DatabaseFunctions.CreateConnection())
            using (var command = new SqlCommand(sql, conn))
            {
                // With no extra arguments, params gives an empty array, so null appears only if a
                // caller passes null explicitly.
                if (parameters != null)
                    command.Parameters.AddRange(parameters);
                // Returns the first column of the first row, or null when the query returns no
                // rows.
                return command.ExecuteScalar();
            }
        }
    }
}
