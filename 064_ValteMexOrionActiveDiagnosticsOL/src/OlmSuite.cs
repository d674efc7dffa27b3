/*
 * Runs preflight diagnostics that look for OrionLog_ tables in the database reached through
 * DatabaseFunctions and check full-text search on the database behind
 * LogStorageController.Default. The two table checks share IsLASchemeInOrionDB, which runs one
 * scalar EXISTS query through ExecuteScalar. They differ in the execution scenario they run in and
 * in how they report found tables: one returns a warning with a resolution, the other a failure
 * with a knowledge base id. The full-text check runs two queries in order and returns at the first
 * one that yields null or zero.
 */
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.ActiveDiagnostics.Common;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.LogMgmt.Common.Storage;
using ExecutionContext = ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;

[assembly: DiagnosticPlugin("OrionLogManager")]

namespace ValteMex.Orion.ActiveDiagnostics.OLM
{
    [DiagnosticSuite(typeof(Resources), nameof(Resources.OlmSuite_Name), IsEocModeApplicable = false)]
    public class OlmSuite : DiagnosticSuite
    {
        [Diagnostic(typeof(Resources), nameof(Resources.OlmSuite_CheckForLASchemeInOrionDB),
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.OnMyEnvironmentNormal | ExecutionContext.SuiteExecutionScenarioOptions.PreInstallationConfiguration,
            EngineOptions = ExecutionContext.SuiteExecutionEngineOptions.Preflight,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck",
            PreflightRole = ExecutionContext.PreflightSuiteRole.Primary)]
        public IDiagnosticResult CheckForLASchemeInOrionDB()
        {
            // Finding a table gives a warning with resolution text here, while the OHP variant
            // below reports the same condition as a failure.
            if (IsLASchemeInOrionDB())
            {
                return WarningWithResolution(
                    Resources.OlmSuite_CheckForLASchemeInOrionDB_Warning,
                    Resources.OlmSuite_CheckForLASchemeInOrionDB_Warning_Resolution);
            }
            return Success();
        }

        [Diagnostic(typeof(Resources), nameof(Resources.OlmSuite_CheckForLASchemeInOrionDB),
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.OHPHost,
            EngineOptions = ExecutionContext.SuiteExecutionEngineOptions.Preflight,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck",
            PreflightRole = ExecutionContext.PreflightSuiteRole.Primary,
            Priority = 1)]
        public IDiagnosticResult CheckForLASchemeInOrionDB_OHP()
        {
            if (IsLASchemeInOrionDB())
            {
                // Built directly rather than through a helper, so the result carries Failure
                // status and a knowledge base id but no resolution text.
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Failure,
                    Explanation = Resources.OlmSuite_CheckForLASchemeInOrionDB_Warning,
                    KnowledgeBaseId = "SF21191"
                };
            }
            return Success();
        }

        private static bool IsLASchemeInOrionDB()
        {
            // In LIKE the underscore matches any single character, so 'OrionLog_%' matches any
            // name that starts with OrionLog and has at least one more character. Because the two
            // named tables are excluded, a database that holds only those tables reports false.
            var isExists = ExecuteScalar(@"
                SELECT
                CASE WHEN EXISTS(SELECT* FROM sys.objects WHERE name LIKE 'OrionLog_%'
                                         AND name <> 'OrionLog_Settings'
                                         AND name <> 'OrionLog_RuleMigrationResults')
                THEN
                    CAST(1 AS BIT)
                ELSE
                    CAST(0 AS BIT)
                END");
            // The CASE always yields exactly one row, so the scalar is the BIT value, which
            // becomes a bool.
            return System.Convert.ToBoolean(isExists);
        }
        private static object ExecuteScalar(string sql)
        {
            // Each call creates and disposes its own connection and command.
            // SqlCommand.ExecuteScalar returns the first column of the first row.
            using (SqlConnection connection = DatabaseFunctions.CreateConnection())
            {
                using (SqlCommand command = new SqlCommand(sql, connection))
                {
                    return command.ExecuteScalar();
                }
            }
        }

        [Diagnostic(typeof(Resources), nameof(Resources.OlmSuite_CheckFullTextSearchStatusOfLaDatabase),
            ExecutionOptions = ExecutionContext.SuiteExecutionScenarioOptions.OnMyEnvironmentNormal | ExecutionContext.SuiteExecutionScenarioOptions.OHPHost,
            EngineOptions = ExecutionContext.SuiteExecutionEngineOptions.Preflight,
            Priority = 2
            )]
        public IDiagnosticResult CheckFullTextSearchStatusOfLaDatabase()
        {
            var svc = LogStorageController.Default;

            // Returns 1 only when the full-text component is installed on the server and enabled
            // for the current database; if either is missing it returns 0.
            using (var lac = svc.GetTextCommand("SELECT CASE WHEN (FULLTEXTSERVICEPROPERTY('IsFullTextInstalled') = 1 AND DATABASEPROPERTYEX(DB_NAME(), 'ISFULLTEXTENABLED') = 1) THEN 1 ELSE 0 END"))
            {
                var status = svc.ExecuteScalar(lac);
                // The (int) cast unboxes, so it relies on the CASE producing an int. A null result
                // is treated like 0 and reported as a not-installed failure that points to a help
                // topic.
                if (status == null || (int)status == 0)
                {
                    return new DiagnosticResult
                    {
                        CurrentStatus = DiagnosticStatus.Failure,
                        Explanation = Resources.OlmSuite_CheckFullTextSearchStatusOfLaDatabase_NotInstalledExplanation,
                        Resolution = Resources.OlmSuite_CheckFullTextSearchStatusOfLaDatabase_NotInstalledResolution,
                        HelpLoaderModule = "lm",
                        HelpLoaderTopic = "LogManagerFullTextSearch",
                    };
                }
            }

            // Reached only after full-text is confirmed. It checks for any full-text index on a
            // table whose name matches OrionLog%.
            using (var ftc = svc.GetTextCommand("SELECT CASE WHEN EXISTS (SELECT object_id FROM sys.fulltext_indexes WHERE OBJECT_NAME(object_id) LIKE 'OrionLog%') THEN 1 ELSE 0 END"))
            {
                var counter = svc.ExecuteScalar(ftc);
                // Full-text is available but no index exists, so this is reported as a warning
                // rather than a failure.
                if (counter == null || (int)counter == 0)
                {
                    return WarningWithResolution(
                        Resources.OlmSuite_CheckFullTextSearchStatusOfLaDatabase_NotConfiguredExplanation,
                        Resources.OlmSuite_CheckFullTextSearchStatusOfLaDatabase_NotConfiguredResolution
                    );
                }
            }

            // Success only when both queries returned a non-zero value.
            return Success();
        }
    }
}
