/*
 * Runs locale and time diagnostics for this server and its database. Each public method marked
 * with the Diagnostic attribute is one check; it returns a result built by the base Success,
 * Warning and Failure helpers or a DiagnosticResult set directly. The locale checks compare the
 * process culture, a registry value, the database and server collations, and the login's language
 * against fixed lists. The time-zone checks resolve a zone id, either UTC or one read from the SQL
 * Server host's registry, and compare it with the local zone. The engine and agent checks query
 * each remote host's time in parallel and fold the per-host child results into one parent result;
 * the static Log is the only state they share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Management;
using Microsoft.Win32;
using ValteMex.Data.SQL;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Core.Helpers;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Common;
using ValteMex.Orion.ActiveDiagnostics.Core;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    using Strings = ValteMex.Orion.ActiveDiagnostics.Strings.Resources;

    /// <summary>
    /// The suite's name, like each check's name, is given as a key into the Strings resource type;
    /// the attribute flags on each method decide the scenarios in which it runs.
    /// </summary>
    [DiagnosticSuite(typeof(Strings), "LIBCODE_YK0_1")]
    public class LocalesDiagnosticSuite : DiagnosticSuite
    {
        #region OS locale check

        /// <summary>
        /// Shared by every check, including the parallel engine and agent checks, which log
        /// per-host failures from worker threads.
        /// </summary>
        private static readonly Log Log = new Log();

        /// <summary>
        /// Matched case-insensitively against the culture name; a new array is built on each
        /// access.
        /// </summary>
        private static IEnumerable<string> SupportedCultures
        {
            get { return new[] {"en-US", "en-GB", "de-DE", "ja-JP", "zh-CN"}; }
        }

        /// <summary>
        /// Gets Windows OS culture.
        /// </summary>
        [Diagnostic(typeof(Strings), "LIBCODE_YK0_2", Priority = 3,
            ExecutionOptions =
                SuiteExecutionScenarioOptions.ForegroundTest | SuiteExecutionScenarioOptions.ExecuteAsPreflight |
                SuiteExecutionScenarioOptions.NpmWizardRun)]
        public IDiagnosticResult CheckOslocale()
        {
            // CurrentCulture belongs to the calling thread, so the check reports the culture the
            // diagnostic host thread runs under; the invariant culture has an empty name and falls
            // through to Warning.
            var culture = CultureInfo.CurrentCulture.Name;
            var explanation = string.Format(Resources.LIBCODE_YK0_6, culture);

            // Example: "EN-us" matches "en-US" and gives Success, while "en-AU" or "fr-FR" gives a
            // Warning with the same explanation text.
            if (SupportedCultures.Any(str => culture.Equals(str, StringComparison.OrdinalIgnoreCase)))
                return Success(explanation);
            return Warning(explanation);
        }

        #endregion

        #region 3rd party language support check


        /// <summary>
        /// Gets 3rd party language installation status.
        /// </summary>
        [Diagnostic(typeof(Strings), "TestName_SO0_1", Priority = 3,
            ExecutionOptions =
                SuiteExecutionScenarioOptions.ForegroundTest | SuiteExecutionScenarioOptions.ExecuteAsPreflight |
                SuiteExecutionScenarioOptions.NpmWizardRun,
            PreflightRole = PreflightSuiteRole.RunIfSelected,
            EngineOptions = SuiteExecutionEngineOptions.NonDistributed | SuiteExecutionEngineOptions.AdditionalWebServers)]
        public IDiagnosticResult Check3rdpartyLanguageInstalled()
        {
            // The 32-bit registry view is opened explicitly, so on 64-bit Windows the lookup goes
            // to the WOW64-redirected branch rather than the native one.
            using (var localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var subkey = localKey.OpenSubKey(@"SOFTWARE\ValteMex\Orion\Core"))
            {
                // A missing key gives a null subkey, whose disposal the using statement skips, and
                // the check reports Failure. When the key exists, any LocaleCustom value gives a
                // Warning that shows the value, whatever its type, and an absent value gives
                // Success.
                if (subkey != null)
                {
                    var value = subkey.GetValue("LocaleCustom");
                    if (value != null)
                        return Warning(string.Format(Strings.TestResult_SO0_3, value));
                    return Success(Strings.TestResult_SO0_1);
                }
                return Failure(Strings.TestResult_SO0_2);
            }
        }

        #endregion

        #region DB collation and latency time check

        /// <summary>
        ///     Queries database collation
        /// </summary>
        /// <returns>IDiagnosticResult Object</returns>
        [Diagnostic(typeof(Strings), "LIBCODE_YK0_3", Priority = 2,
            ExecutionOptions =
                SuiteExecutionScenarioOptions.ForegroundTest | SuiteExecutionScenarioOptions.ExecuteAsPreflight |
                SuiteExecutionScenarioOptions.NpmWizardRun,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck",
            EngineOptions = SuiteExecutionEngineOptions.NonDistributed)]
        public IDiagnosticResult CheckDbCollation()
        {
            object databaseCollationResult;

            // The collation is read for whichever database the created connection names as
            // current, so the check follows that connection's Database property.
            using (var connection = DatabaseFunctions.CreateConnection())
            {
                var dbName = connection.Database;
                using (var cmd = new SqlCommand("SELECT DATABASEPROPERTYEX(@dbName, 'Collation')", connection))
                {
                    // Passing the name as a parameter keeps quotes or brackets in a database name
                    // from breaking the statement.
                    cmd.Parameters.AddWithValue("dbName", dbName);
                    databaseCollationResult = cmd.ExecuteScalar();
                }
            }

            // ExecuteScalar returns null when no row comes back, and DBNull when
            // DATABASEPROPERTYEX yields NULL, as it does for an unknown database name; both count
            // as Failure.
            if (databaseCollationResult == null || databaseCollationResult == DBNull.Value)
                return Failure(Strings.LIBCODE_YK0_8);

            // Both outcomes use the same explanation text; only the Warning also carries a
            // Resolution.
            var explanation = string.Format(Strings.LIBCODE_YK0_7, databaseCollationResult) + Environment.NewLine + Strings.LIBCODE_YK0_17 
                + Environment.NewLine + Strings.LIBCODE_YK0_18 + Environment.NewLine + Strings.LIBCODE_YK0_19;

            // Matching ignores case, so "japanese_ci_as" passes; any collation outside these four,
            // such as Latin1_General_CI_AS, gives a Warning.
            if (new List<string>()
            {
                "SQL_Latin1_General_CP1_CI_AS",
                "German_PhoneBook_CI_AS",
                "Japanese_CI_AS",
                "Chinese_PRC_CI_AS"
            }.Any(x => x.Equals(databaseCollationResult.ToString(), StringComparison.OrdinalIgnoreCase)))
                return Success(explanation);

            var result = Warning(explanation);
            result.Resolution = Strings.LIBCODE_YK0_23;
            return result;
        }

        #endregion

        #region DB account language check

        /// <summary>
        ///     Queries database server language for current database account
        /// </summary>
        /// <returns>IDiagnosticResult Object</returns>
        [Diagnostic(typeof(Strings), "LIBCODE_YK0_4", Priority = 2,
            ExecutionOptions =
                SuiteExecutionScenarioOptions.ForegroundTest | SuiteExecutionScenarioOptions.ExecuteAsPreflight |
                SuiteExecutionScenarioOptions.NpmWizardRun,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck",
            EngineOptions = SuiteExecutionEngineOptions.NonDistributed,
            DatabaseOptions = SuiteExecutionDatabaseOptions.OrionServerSharedDatabase | SuiteExecutionDatabaseOptions.OrionServerNonSharedDatabase)]
        public IDiagnosticResult CheckDbAccountLocale()
        {
            string dbLogin = null;
            string language = null;

            // SUSER_NAME() is the login of the current session, so at most one row is expected,
            // and only the first row is read.
            using (var cmd = SqlHelper.GetTextCommand(
                "SELECT name, default_language_name FROM sys.server_principals WHERE name=SUSER_NAME()"))
            using (var reader = SqlHelper.ExecuteReader(cmd))
            {
                if (reader.Read())
                {
                    dbLogin = reader.GetFieldOrDefault<string>(0);
                    language = reader.GetFieldOrDefault<string>(1);
                }
            }

            // No row, or a row with an empty name, leaves dbLogin empty, and the check ends with
            // Failure before the language fallback runs.
            if (String.IsNullOrEmpty(dbLogin))
                return Failure(Strings.LIBCODE_YK0_9);

            // Reached when the login row exists but default_language_name is NULL; the server-wide
            // language reported by xp_msver is used instead.
            if (language == null)
            {
                //language retrieval is not easily obtainable for old versions of MS SQL Server, so execute additional SP query.
                using (var cmd = SqlHelper.GetTextCommand(@"EXEC xp_msver [Language]"))
                using (var reader = SqlHelper.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        // Index 3 is the fourth column of the xp_msver row, read as text. If no
                        // row or a NULL comes back, language stays null and the check below fails.
                        language = reader.GetFieldOrDefault<string>(3);
                    }
                }
            }

            if (language == null)
                return Failure(Strings.LIBCODE_YK0_9);

            var explanation = string.Format(Strings.LIBCODE_YK0_10, dbLogin, language) + Environment.NewLine 
                + Strings.LIBCODE_YK0_17 + Environment.NewLine + Strings.LIBCODE_YK0_20 + Environment.NewLine + Strings.LIBCODE_YK0_21;
            
            // Only US English passes, in either of the two spellings and compared
            // case-insensitively; British English, for example, gives a Warning.
            if (new[] { "us_english", "English (United States)" }
                .Any(lang => lang.Equals(language, StringComparison.OrdinalIgnoreCase)))
                return Success(explanation);

            var result = Warning(explanation);
            result.Resolution = Strings.LIBCODE_YK0_24;
            return result;
        }

        #endregion

        #region SQL Server system collation check

        /// <summary>
        /// Gets SQL Server system collation
        /// </summary>
        [Diagnostic(typeof(Strings), "LIBCODE_YK0_5", Priority = 3,
            ExecutionOptions =
                SuiteExecutionScenarioOptions.ForegroundTest | SuiteExecutionScenarioOptions.ExecuteAsPreflight |
                SuiteExecutionScenarioOptions.NpmWizardRun,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck",
            EngineOptions = SuiteExecutionEngineOptions.NonDistributed)]
        public IDiagnosticResult CheckSqlServerCollation()
        {
            // Besides the four collations the database check accepts, this list also accepts the
            // case-sensitive SQL_Latin1_General_CP1_CS_AS.
            IList<string> validCollationList = new List<string>();
            validCollationList.Add("SQL_Latin1_General_CP1_CI_AS");
            validCollationList.Add("SQL_Latin1_General_CP1_CS_AS");
            validCollationList.Add("German_PhoneBook_CI_AS");
            validCollationList.Add("Japanese_CI_AS");
            validCollationList.Add("Chinese_PRC_CI_AS");
            object sqlCollationResult;

            using (var connection = DatabaseFunctions.CreateConnection())
            using (var cmd = new SqlCommand("SELECT SERVERPROPERTY('collation') AS PROP", connection))
            {
                // SERVERPROPERTY('collation') returns the server's default collation, whichever
                // database the connection uses.
                sqlCollationResult = cmd.ExecuteScalar();
            }

            if (sqlCollationResult == null || sqlCollationResult == DBNull.Value)
                return Failure(Strings.LIBCODE_YK0_11);

            // The two resource strings are joined before formatting, so a {0} placeholder in
            // either one receives the collation.
            var explanation = string.Format(Strings.LIBCODE_YK0_12 + Environment.NewLine + Strings.LIBCODE_YK0_17, sqlCollationResult);

            // List.Contains uses default string equality, which is ordinal and case-sensitive,
            // unlike the case-insensitive match in the database collation check;
            // "sql_latin1_general_cp1_ci_as" would therefore give a Warning.
            if (validCollationList.Contains(sqlCollationResult.ToString()))
            {
                explanation += Environment.NewLine + Strings.LIBCODE_YK0_22;
                return Success(explanation);
            }

            // The Warning text inserts one extra resource line before the closing line it shares
            // with the Success text.
            explanation += Environment.NewLine + Strings.LibCode_SO0_4 + Environment.NewLine + Strings.LIBCODE_YK0_22;
            var result = Warning(explanation);
            result.Resolution = Strings.LIBCODE_YK0_25;
            return result;
        }

        #endregion

        #region DB and SQLServer OS timezone check

        /// <summary>
        /// Check the sql azure server timezone against the orion web server timezone
        /// </summary>
        /// <returns>DiagnosticResult</returns>
        [Diagnostic(typeof(Strings), "LibCode_SO0_9", Priority = 2,
            ExecutionOptions =
                SuiteExecutionScenarioOptions.ForegroundTest | SuiteExecutionScenarioOptions.ExecuteAsPreflight |
                SuiteExecutionScenarioOptions.NpmWizardRun,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck;SWISDiagnosticSuite.VerifySwisV3Connections",
            EngineOptions = SuiteExecutionEngineOptions.NonDistributed,
            DatabaseOptions = SuiteExecutionDatabaseOptions.OrionServerSharedDatabase | SuiteExecutionDatabaseOptions.AzureDatabase)]
        public IDiagnosticResult CheckTimeZonesAzure()
        {
            // Passes the UTC zone id, so this check succeeds only when the local zone's id equals
            // the id of TimeZoneInfo.Utc; a local zone with a zero offset but a different id still
            // gives Error.
            return ValidateTimeZonesInSync(TimeZoneInfo.Utc.Id);
        }

        /// <summary>
        /// Check the SQL Server timezone against the orion web server timezone
        /// </summary>
        /// <returns>DiagnosticResult</returns>
        [Diagnostic(typeof(Strings), "LibCode_SO0_9", Priority = 2,
                  ExecutionOptions =
                      SuiteExecutionScenarioOptions.ForegroundTest | SuiteExecutionScenarioOptions.ExecuteAsPreflight |
                      SuiteExecutionScenarioOptions.NpmWizardRun,
                  DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck",
                  EngineOptions = SuiteExecutionEngineOptions.NonDistributed,
                  DatabaseOptions = SuiteExecutionDatabaseOptions.OrionServerNonSharedDatabase)]
        public IDiagnosticResult CheckTimeZoneSQLServer()
        {
            // The zone id comes from the SQL Server host's registry; a null or empty id becomes
            // Failure in the shared validator.
            return ValidateTimeZonesInSync(GetSqlServerTimeZone());
        }

        /// <summary>
        /// Compares the given SQL Server time zone with the local time zone
        /// </summary>
        private IDiagnosticResult ValidateTimeZonesInSync(string sqlTimeZone)
        {
            try
            {
                // A null id would make FindSystemTimeZoneById throw; testing it first reports
                // Failure instead of the Warning that the catch block gives.
                if (string.IsNullOrEmpty(sqlTimeZone))
                {
                    return Failure(Strings.LibCode_SO0_6);
                }
                // Discards the cached zone data, including the cached Local zone, so a zone change
                // made after the process started is seen.
                TimeZoneInfo.ClearCachedData();
                // An id unknown to this machine's registry throws TimeZoneNotFoundException, which
                // the catch turns into a Warning rather than an Error.
                TimeZoneInfo sqlLocalTz = TimeZoneInfo.FindSystemTimeZoneById(sqlTimeZone);
                TimeZoneInfo webLocalTz = TimeZoneInfo.Local;
                // Zones are compared by id, not by offset: "W. Europe Standard Time" and "Romance
                // Standard Time" share an offset yet give Error.
                if (webLocalTz.Id.Equals(sqlLocalTz.Id, StringComparison.OrdinalIgnoreCase))
                {
                    return Success(Strings.LibCode_SO0_5);
                }
                // A mismatch is reported as Error with a Resolution. The message is formatted from
                // the two TimeZoneInfo objects, whose ToString returns the display name.
                return new DiagnosticResult()
                {
                    CurrentStatus = DiagnosticStatus.Error,
                    Explanation = string.Format(Strings.LibCode_SO0_7, sqlLocalTz, webLocalTz),
                    Resolution = Strings.LIBCODE_YK0_26
                };
            }
            catch (Exception error)
            {
                // Any exception in the comparison, including a failed zone lookup, is logged and
                // downgraded to a Warning.
                Log.Error("SQL time zone test threw exception", error);
                return Warning(Strings.LibCode_SO0_8);
            }
        }

        /// <summary>
        /// Has SQL Server read registry values on its own host, so the id describes the database
        /// server's machine rather than this one. A failure of either query is logged at Info level
        /// and swallowed, which leaves a null result instead of an exception.
        /// </summary>
        internal static string GetSqlServerTimeZone()
        {
            // xp_regread writes the TimeZoneKeyName value into the OUT variable, and the final
            // SELECT returns it as a one-row scalar.
            var sqlCmd = @"DECLARE @TimeZone VARCHAR(50)
EXEC master.dbo.xp_regread 'HKEY_LOCAL_MACHINE',
'SYSTEM\CurrentControlSet\Control\TimeZoneInformation',
'TimeZoneKeyName',@TimeZone OUT
SELECT @TimeZone";
            object sqlTimeZoneId = null;

            try
            {
                using (var cmd = SqlHelper.GetTextCommand(sqlCmd))
                {
                    sqlTimeZoneId = SqlHelper.ExecuteScalar(cmd);
                }
            }
            catch (Exception exception)
            {
                Log.InfoFormat("Failed to query SQL Server time zone.\r\n{0}", exception);
            }

            // A DBNull from an unset variable and a null from a failed query both become a null id
            // here.
            string timeZoneId = sqlTimeZoneId != null && sqlTimeZoneId != DBNull.Value ? sqlTimeZoneId.ToString() : null;

            // Builds the key path under Time Zones from the key name found by the first query and
            // reads that key's Std value.
            sqlCmd = @"DECLARE @TimeZone VARCHAR(50)
DECLARE @TimeZoneKey NVARCHAR(512) = N'SOFTWARE\Microsoft\Windows NT\CurrentVersion\Time Zones\' + @TimeZoneKeyName
EXEC master.dbo.xp_regread 'HKEY_LOCAL_MACHINE',
@TimeZoneKey,
'Std',@TimeZone OUT
SELECT @TimeZone";

            try
            {
                using (var cmd = SqlHelper.GetTextCommand(sqlCmd))
                {
                    // A null key name is sent as an empty string, so the parameter always has a
                    // value; with an empty name the path stops at the Time Zones key itself,
                    // followed by a trailing separator.
                    cmd.Parameters.AddWithValue("@TimeZoneKeyName", timeZoneId ?? string.Empty);
                    // sqlTimeZoneId is reused, so if this query throws, the variable keeps the
                    // value from the first query.
                    sqlTimeZoneId = SqlHelper.ExecuteScalar(cmd);
                }
            }
            catch (Exception exception)
            {
                Log.InfoFormat("Failed to query SQL Server time zone.\r\n{0}", exception);
            }

            // The key name from the first query is returned when present, as it is the zone id;
            // otherwise a null or DBNull result gives null, which the caller reports as a Failure.
            return timeZoneId ?? (sqlTimeZoneId != null && sqlTimeZoneId != DBNull.Value ? sqlTimeZoneId.ToString() : null);
        }
        #endregion

        #region Time Settings For Engines

        /// <summary>
        /// Gets if the time zone and time on the orion engines are the same as the appliance
        /// </summary>
        [Diagnostic(typeof(Strings), "LocalesSuite_CheckTimeSettingsForEngines_Name", Priority = 2,
            ExecutionOptions =
                SuiteExecutionScenarioOptions.ForegroundTest | SuiteExecutionScenarioOptions.ExecuteAsPreflight |
                SuiteExecutionScenarioOptions.NpmWizardRun,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck",
            EngineOptions = SuiteExecutionEngineOptions.NonDistributed,
            DatabaseOptions = SuiteExecutionDatabaseOptions.OrionServerNonSharedDatabase)]
        public IDiagnosticResult CheckTimeSettingsForEngines()
        {
            // Hosts whose ServerType string equals the name of the Remote enum member are skipped;
            // the comparison is case-sensitive string equality.
            var engines = EngineHelper.GetAllEngines().Where(e => e.ServerType != EngineServerType.Remote.ToString()).ToList();

            // Cleared once, before the parallel fan-out, so every worker reads a freshly loaded
            // local zone.
            TimeZoneInfo.ClearCachedData();
            // Each engine is checked on a PLINQ worker and adds no children, one or two Error
            // children, or a single Warning child. ToArray gathers them all, in no guaranteed
            // order.
            var diagnosticResults = engines
                .AsParallel()
                .SelectMany(engine => CheckCurrentTimeSettingForEngine(engine))
                .ToArray();
            
            // No children means every engine matched in zone and in clock to within a minute, or
            // that there were no engines to check.
            if (diagnosticResults.Length == 0)
            {
                return Success(Strings.LocalesSuite_CheckTimeSettingsForEngines_Success);
            }
            else if (diagnosticResults.GetWorstStatus() == DiagnosticStatus.Warning)
            {
                // When GetWorstStatus reports Warning, the parent becomes Warning and keeps every
                // child; any other worst status goes to the Error branch below.
                return new DiagnosticResult()
                {
                    ChildResults = diagnosticResults,
                    CurrentStatus = DiagnosticStatus.Warning,
                    Explanation = Strings.LocalesSuite_CheckTimeSettingsForEngines_Warning
                };
            }
            else
            {
                return new DiagnosticResult()
                {
                    ChildResults = diagnosticResults,
                    CurrentStatus = DiagnosticStatus.Error,
                    Explanation = Strings.LocalesSuite_CheckTimeSettingsForEngines_Failure
                };
            }
        }

        private IEnumerable<IDiagnosticResult> CheckCurrentTimeSettingForEngine(EngineInfo engine)
        {
            // A new helper is created for each engine, so parallel workers never share a helper
            // instance.
            RemoteServerTimeHelper timeHelper = new RemoteServerTimeHelper();
            List<IDiagnosticResult> results = new List<IDiagnosticResult>();

            try
            {
                // Any failure of the remote call, or of the arithmetic below, is caught and yields
                // a single Warning child for this engine.
                ValteMex.Orion.ActiveDiagnostics.Core.Helpers.TimeInfo engineTime = timeHelper.XNetRemoteTOD(engine.ServerName);
                DateTime currentUtcTime = DateTime.UtcNow;
                // TimeZoneOffset is subtracted from the local UTC offset in minutes, so it is
                // taken as minutes too. Example: a local offset of +120 and an engine offset of 60
                // give 60 and one Error child. Convert.ToInt32 rounds to the nearest whole minute.
                int timeZoneDifference = Convert.ToInt32(Math.Abs(TimeZoneInfo.Local.GetUtcOffset(currentUtcTime).TotalMinutes 
                    - engineTime.TimeZoneOffset));

                if (timeZoneDifference != 0)
                {
                    results.Add(new DiagnosticResult()
                    {
                        CurrentStatus = DiagnosticStatus.Error,
                        Explanation = string.Format(Strings.LocalesSuite_CheckTimeSettingsForEngines_ZoneFailureChild, engine.ServerName, timeZoneDifference),
                        DisplayName = string.Format(Strings.LocalesSuite_CheckTimeSettingsForEngines_ZoneFailureChild, engine.ServerName, timeZoneDifference)
                    });
                }

                // DateTime.Subtract ignores Kind, so the engine time is compared as if it were
                // UTC. Example: 12:00:00 against 12:01:15 gives 75 seconds and an Error, while a
                // difference of exactly 60 seconds passes.
                var timeDifference = Convert.ToInt32(Math.Abs(engineTime.DateTime.Subtract(currentUtcTime).TotalSeconds));
                if (timeDifference > 60)
                {
                    results.Add(new DiagnosticResult()
                    {
                        CurrentStatus = DiagnosticStatus.Error,
                        Explanation = string.Format(Strings.LocalesSuite_CheckTimeSettingsForEngines_FailureChild, engine.ServerName, timeDifference),
                        DisplayName = string.Format(Strings.LocalesSuite_CheckTimeSettingsForEngines_FailureChild, engine.ServerName, timeDifference)
                    });
                }
            }
            catch (Exception exception)
            {
                Log.Error("Engine time check diagnostic failed for server name " + engine.ServerName, exception);
                results.Add(new DiagnosticResult()
                {
                    CurrentStatus = DiagnosticStatus.Warning,
                    Explanation = string.Format(Strings.LocalesSuite_CheckTimeSettingsForEngines_WarningChild, engine.ServerName),
                    DisplayName = string.Format(Strings.LocalesSuite_CheckTimeSettingsForEngines_WarningChild, engine.ServerName)
                });
            }

            // Empty when zone and clock both agree; a zone mismatch and a clock mismatch can both
            // appear for one engine.
            return results;
        }
        #endregion
        #region Time Settings For Agents

        /// <summary>
        /// Gets if the time zone and time on the agent computers are the same as the appliance
        /// </summary>
        [Diagnostic(typeof(Strings), "LocalesSuite_CheckTimeSettingsForAgents_Name", Priority = 2,
            ExecutionOptions =
                SuiteExecutionScenarioOptions.ForegroundTest | SuiteExecutionScenarioOptions.ExecuteAsPreflight |
                SuiteExecutionScenarioOptions.NpmWizardRun,
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck",
            EngineOptions = SuiteExecutionEngineOptions.NonDistributed,
            DatabaseOptions = SuiteExecutionDatabaseOptions.OrionServerNonSharedDatabase)]
        public IDiagnosticResult CheckTimeSettingsForAgents()
        {
            // The agent list is read lazily, so the database reader stays open until the parallel
            // query below has pulled every row.
            var agents = LoadAgentsFromDb();

            TimeZoneInfo.ClearCachedData();

            // Same fan-out as the engine check: each agent adds Error children for a zone or clock
            // mismatch, or a Warning child when its remote time query throws.
            var diagnosticResults = agents
                .AsParallel()
                .SelectMany(agent => CheckCurrentTimeSettingForAgent(agent))
                .ToArray();

            // An empty agents table also gives Success, since it produces no children.
            if (diagnosticResults.Length == 0)
            {
                return Success(Strings.LocalesSuite_CheckTimeSettingsForAgents_Success);
            }
            else if (diagnosticResults.GetWorstStatus() == DiagnosticStatus.Warning)
            {
                return new DiagnosticResult()
                {
                    ChildResults = diagnosticResults,
                    CurrentStatus = DiagnosticStatus.Warning,
                    Explanation = Strings.LocalesSuite_CheckTimeSettingsForAgents_Warning
                };
            }
            else
            {
                return new DiagnosticResult()
                {
                    ChildResults = diagnosticResults,
                    CurrentStatus = DiagnosticStatus.Error,
                    Explanation = Strings.LocalesSuite_CheckTimeSettingsForAgents_Failure
                };
            }
        }

        private IEnumerable<IDiagnosticResult> CheckCurrentTimeSettingForAgent(Agent agent)
        {
            RemoteServerTimeHelper timeHelper = new RemoteServerTimeHelper();
            List<IDiagnosticResult> results = new List<IDiagnosticResult>();

            try
            {
                // Agents are reached by HostName; the per-agent result texts also carry the agent
                // Id.
                ValteMex.Orion.ActiveDiagnostics.Core.Helpers.TimeInfo engineTime = timeHelper.XNetRemoteTOD(agent.HostName);
                DateTime currentUtcTime = DateTime.UtcNow;
                // Uses the same minute-based zone comparison and 60-second clock tolerance as the
                // engine check.
                int timeZoneDifference = Convert.ToInt32(Math.Abs(TimeZoneInfo.Local.GetUtcOffset(currentUtcTime).TotalMinutes
                    - engineTime.TimeZoneOffset));

                if (timeZoneDifference != 0)
                {
                    results.Add(new DiagnosticResult()
                    {
                        CurrentStatus = DiagnosticStatus.Error,
                        Explanation = string.Format(Strings.LocalesSuite_CheckTimeSettingsForAgents_ZoneFailureChild, agent.HostName, agent.Id, timeZoneDifference),
                        DisplayName = string.Format(Strings.LocalesSuite_CheckTimeSettingsForAgents_ZoneFailureChild, agent.HostName, agent.Id, timeZoneDifference)
                    });
                }

                var timeDifference = Convert.ToInt32(Math.Abs(engineTime.DateTime.Subtract(currentUtcTime).TotalSeconds));
                if (timeDifference > 60)
                {
                    results.Add(new DiagnosticResult()
                    {
                        CurrentStatus = DiagnosticStatus.Error,
                        Explanation = string.Format(Strings.LocalesSuite_CheckTimeSettingsForAgents_TimeFailureChild, agent.HostName, agent.Id, timeDifference),
                        DisplayName = string.Format(Strings.LocalesSuite_CheckTimeSettingsForAgents_TimeFailureChild, agent.HostName, agent.Id, timeDifference)
                    });
                }
            }
            catch (Exception exception)
            {
                // The log entry names the agent only by Id, while the Warning child shows both its
                // host name and its Id.
                Log.Error(string.Format("Agent time check diagnostic failed for agent id {0}", agent.Id), exception);
                results.Add(new DiagnosticResult()
                {
                    CurrentStatus = DiagnosticStatus.Warning,
                    Explanation = string.Format(Strings.LocalesSuite_CheckTimeSettingsForAgents_WarningChild, agent.HostName, agent.Id),
                    DisplayName = string.Format(Strings.LocalesSuite_CheckTimeSettingsForAgents_WarningChild, agent.HostName, agent.Id)
                });
            }

            return results;
        }

        /// <summary>
        /// Holds one row of the agents table; LoadAgentsFromDb fills the fields by column position.
        /// </summary>
        private class Agent
        {
            public int Id;
            public string HostName;
            public string Name;
        }

        private static IEnumerable<Agent> LoadAgentsFromDb()
        {
            // The column order must match the ordinals 0, 1 and 2 read below.
            const string cmdText = @"SELECT AgentId, HostName, Name FROM AgentManagement_Agents";

            using (var cmd = SqlHelper.GetTextCommand(cmdText))
            using (var reader = SqlHelper.ExecuteReader(cmd))
            {
                // Each row is yielded as soon as it is read, without buffering the whole table.
                while (reader.Read())
                {
                    yield return new Agent
                    {
                        Id = reader.GetInt32(0),
                        HostName = reader.GetString(1),
                        Name = reader.GetString(2)
                    };
                }
            }
        }
        #endregion
    }
}
