/*
 * Groups locale and time checks: the process culture, a custom-locale registry value, the database
 * and SQL Server collations, the login's default language, and whether each non-web engine reports
 * the same time zone as the SQL side. Each check returns Success, Warning or Failure built by the
 * DiagnosticSuite base, and some warnings also carry a Resolution. The two time-zone checks share
 * ValidateTimeZonesInSync, which queries every engine through the information service.
 * CheckTimeZonez first reads the SQL Server host's zone through GetSqlServerTimeZone, while
 * CheckTimeZonesAzure passes a fixed name.
 */
using Microsoft.Win32;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    [DiagnosticSuite(typeof(Resources), nameof(Resources.LIBCODE_YK0_1))]
    public class LocalesDiagnosticSuite : DiagnosticSuite
    {
        /// <summary>
        /// Static so that the static GetSqlServerTimeZone can log query failures.
        /// </summary>
        private static readonly Log Log = new Log();

        [Diagnostic(typeof(Resources), nameof(Resources.LIBCODE_YK0_2), Priority = 3, ExecutionOptions = SuiteExecutionScenarioOptions.DemoMode | SuiteExecutionScenarioOptions.Migration)]
        public IDiagnosticResult CheckOslocale()
        {
            // Uses the culture of the thread running the check. For example, "fr-FR" is not in
            // SupportedCultures and gives a warning, while "EN-us" matches because the comparison
            // ignores case.
            string currentCultureName = CultureInfo.CurrentCulture.Name;
            var result = string.Format(Resources.LIBCODE_YK0_6, currentCultureName);

            if (SupportedCultures.Any(str => currentCultureName.Equals(str, StringComparison.OrdinalIgnoreCase)))
            {
                return Success(result);
            }

            return Warning(result);
        }

        [Diagnostic(typeof(Resources), nameof(Resources.TestName_SO0_1), Priority = 3, ExecutionOptions = SuiteExecutionScenarioOptions.DemoMode | SuiteExecutionScenarioOptions.Migration, EngineOptions = SuiteExecutionEngineOptions.RequiresAllEngines, PreflightRole = PreflightSuiteRole.Engine)]
        public IDiagnosticResult Check3rdpartyLanguageInstalled()
        {
            // The 32-bit registry view is opened explicitly, so the same key is read whatever the
            // bitness of the process.
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (RegistryKey subkey = key.OpenSubKey(@"SOFTWARE\ValteMex\Orion\Core"))
            {
                // A missing Core key is a failure, which is distinct from a key that exists
                // without a LocaleCustom value: that case is a success.
                if (subkey != null)
                {
                    object value = subkey.GetValue("LocaleCustom");
                    if (value != null)
                    {
                        // Any LocaleCustom value present counts as a custom language being
                        // installed, and the value is shown in the warning text.
                        return Warning(string.Format(Resources.TestResult_SO0_3, value));
                    }
                    else
                    {
                        return Success(Resources.TestResult_SO0_1);
                    }
                }
                else
                {
                    return Failure(Resources.TestResult_SO0_2);
                }
            }
        }

        [Diagnostic(typeof(Resources), nameof(Resources.LIBCODE_YK0_3), Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.DemoMode | SuiteExecutionScenarioOptions.Migration,
            DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection", EngineOptions = SuiteExecutionEngineOptions.RequiresPrimaryEngine)]
        public IDiagnosticResult CheckDbCollation()
        {
            object collation;

            using (SqlConnection connection = DatabaseFunctions.CreateConnection())
            {
                // The connection's own database name is passed as @dbName, so DATABASEPROPERTYEX
                // reports the collation of the database this connection points at.
                string dbName = connection.Database;

                //nolint:sqlquery
                string query = "SELECT DATABASEPROPERTYEX(@dbName, 'Collation')";

                using (var command = new SqlCommand(query, connection))
                {
                    command.Parameters.AddWithValue("dbName", dbName);
                    collation = command.ExecuteScalar();
                }
            }

            // DATABASEPROPERTYEX returns NULL when it cannot resolve the name, which arrives as
            // DBNull. Both DBNull and a null scalar end the check as a failure.
            if (collation == null || collation == DBNull.Value)
            {
                return Failure(Resources.LIBCODE_YK0_8);
            }

            string resultMessage = string.Format(Resources.LIBCODE_YK0_7, collation) +
                                   Environment.NewLine + Resources.LIBCODE_YK0_17 + Environment.NewLine + Resources.LIBCODE_YK0_18 +
                                   Environment.NewLine + Resources.LIBCODE_YK0_19;
            // Matching ignores case, and only these four names give success. Any other collation,
            // for example Latin1_General_CI_AS, gives a warning with the collation resolution,
            // using the same message as the success case.
            var trustedCollations = new List<string> { "SQL_Latin1_General_CP1_CI_AS", "German_PhoneBook_CI_AS", "Japanese_CI_AS", "Chinese_PRC_CI_AS" };
            if (trustedCollations.Any(x => x.Equals(collation.ToString(), StringComparison.OrdinalIgnoreCase)))
            {
                return Success(resultMessage);
            }
            var warning = Warning(resultMessage);
            warning.Resolution = Resources.LIBCODE_YK0_23;
            return warning;
        }

        [Diagnostic(typeof(Resources), nameof(Resources.LIBCODE_YK0_4), Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.DemoMode | SuiteExecutionScenarioOptions.Migration,
            DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection", EngineOptions = SuiteExecutionEngineOptions.RequiresPrimaryEngine, DatabaseOptions = SuiteExecutionDatabaseOptions.RequiresOnPremDatabase)]
        public IDiagnosticResult CheckDbAccountLocale()
        {
            // Both values stay null unless a server_principals row for the current login is read.
            string login = null;
            string language = null;

            //nolint:sqlquery
            using (var cmd = SqlHelper.GetTextCommand("SELECT name, default_language_name FROM sys.server_principals WHERE name=SUSER_NAME()"))
            using (var reader = SqlHelper.ExecuteReader(cmd))
            {
                if (reader.Read())
                {
                    login = SqlHelper.GetFieldOrDefault<string>(reader, 0);
                    language = SqlHelper.GetFieldOrDefault<string>(reader, 1);
                }
            }

            // No row for SUSER_NAME(), or an empty name, means the login cannot be identified.
            if (string.IsNullOrEmpty(login))
            {
                return Failure(Resources.LIBCODE_YK0_9);
            }
            // When the login has no default language recorded, the check falls back to the server
            // language from xp_msver, reading column 3 of its first row.
            if (language == null)
            {
                using (var cmd = SqlHelper.GetTextCommand("EXEC xp_msver [Language]"))
                using (var reader = SqlHelper.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        language = SqlHelper.GetFieldOrDefault<string>(reader, 3);
                    }
                }
            }
            // If neither source supplies a language, the check returns the same failure as for a
            // missing login.
            if (language == null)
            {
                return Failure(Resources.LIBCODE_YK0_9);
            }

            string resultMessage = String.Format(Resources.LIBCODE_YK0_10, login, language) +
                                   Environment.NewLine + Resources.LIBCODE_YK0_17 + Environment.NewLine + Resources.LIBCODE_YK0_20 +
                                   Environment.NewLine + Resources.LIBCODE_YK0_21;

            // Accepts either of two spellings of US English, ignoring case, since the name may
            // come from either query.
            if (new[] { "us_english", "English (United States)" }.Any(lang => lang.Equals(language, StringComparison.OrdinalIgnoreCase)))
            {
                return Success(resultMessage);
            }
            var warning = Warning(resultMessage);
            warning.Resolution = Resources.LIBCODE_YK0_24;
            return warning;
        }

        [Diagnostic(typeof(Resources), nameof(Resources.LIBCODE_YK0_5), Priority = 3, ExecutionOptions = SuiteExecutionScenarioOptions.DemoMode | SuiteExecutionScenarioOptions.Migration,
            DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection", EngineOptions = SuiteExecutionEngineOptions.RequiresPrimaryEngine)]
        public IDiagnosticResult CheckSqlServerCollation()
        {
            // The server-level list is broader than the one in CheckDbCollation because it also
            // accepts the case-sensitive SQL_Latin1_General_CP1_CS_AS.
            IList<string> trustedCollations = new List<string>();
            trustedCollations.Add("SQL_Latin1_General_CP1_CI_AS");
            trustedCollations.Add("SQL_Latin1_General_CP1_CS_AS");
            trustedCollations.Add("German_PhoneBook_CI_AS");
            trustedCollations.Add("Japanese_CI_AS");
            trustedCollations.Add("Chinese_PRC_CI_AS");
            object serverCollation;

            using (SqlConnection connection = DatabaseFunctions.CreateConnection())
            {
                //nolint:sqlquery
                string query = "SELECT SERVERPROPERTY('collation') AS PROP";

                using (var command = new SqlCommand(query, connection))
                {
                    serverCollation = command.ExecuteScalar();
                }
            }

            if (serverCollation == null || serverCollation == DBNull.Value)
            {
                return Failure(Resources.LIBCODE_YK0_11);
            }

            // The two resource strings are joined first and then formatted with the server
            // collation.
            var resultMessage = string.Format(Resources.LIBCODE_YK0_12 + Environment.NewLine + Resources.LIBCODE_YK0_17, serverCollation);

            // List.Contains uses default ordinal string equality, so case must match exactly,
            // unlike the case-insensitive match in CheckDbCollation. For example,
            // "sql_latin1_general_cp1_ci_as" would give a warning.
            if (trustedCollations.Contains(serverCollation.ToString()))
            {
                resultMessage += Environment.NewLine + Resources.LIBCODE_YK0_22;
                return Success(resultMessage);
            }
            // The warning inserts LibCode_SO0_4 before the same trailer that the success branch
            // appends.
            resultMessage = resultMessage + Environment.NewLine + Resources.LibCode_SO0_4 + Environment.NewLine + Resources.LIBCODE_YK0_22;
            var warning = Warning(resultMessage);
            warning.Resolution = Resources.LIBCODE_YK0_25;
            return warning;
        }

        [Diagnostic(typeof(Resources), nameof(Resources.LibCode_SO0_9), Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.DemoMode | SuiteExecutionScenarioOptions.Migration,
            DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection;SWISDiagnosticSuite.VerifySwisV3Connections", EngineOptions = SuiteExecutionEngineOptions.RequiresPrimaryEngine, DatabaseOptions = SuiteExecutionDatabaseOptions.RequiresDatabaseSchemaOut)]
        public IDiagnosticResult CheckTimeZonesAzure()
        {
            // Compares engines against the fixed zone name "Coordinated Universal Time" instead of
            // reading it from the SQL host. Its attributes differ from CheckTimeZonez only in the
            // DatabaseOptions value.
            return ValidateTimeZonesInSync("Coordinated Universal Time");
        }

        [Diagnostic(typeof(Resources), nameof(Resources.LibCode_SO0_9), Priority = 2, ExecutionOptions = SuiteExecutionScenarioOptions.DemoMode | SuiteExecutionScenarioOptions.Migration,
            DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection;SWISDiagnosticSuite.VerifySwisV3Connections", EngineOptions = SuiteExecutionEngineOptions.RequiresPrimaryEngine, DatabaseOptions = SuiteExecutionDatabaseOptions.RequiresOnPremDatabase)]
        public IDiagnosticResult CheckTimeZonez()
        {
            // Reads the SQL Server host's zone through xp_regread. A null or empty result makes
            // ValidateTimeZonesInSync return a failure.
            return ValidateTimeZonesInSync(GetSqlServerTimeZone());
        }

        /// <summary>
        /// Asks each non-web engine for its time zone and appends one line per answering engine to
        /// the explanation. Any mismatch with sqlTimeZone lowers the status to Warning. With no
        /// such engines the result is a plain success.
        /// </summary>
        private IDiagnosticResult ValidateTimeZonesInSync(string sqlTimeZone)
        {
            if (string.IsNullOrEmpty(sqlTimeZone))
            {
                return Failure(Resources.LibCode_SO0_6);
            }
            var result = string.Format(Resources.LibCode_SO0_7, sqlTimeZone);
            // Engines are filtered by comparing ServerType with the enum's string name, so only
            // values spelled exactly like WebServer are excluded.
            var engines = EngineHelper.GetAllEngines().Where(e => e.ServerType != EngineServerType.WebServer.ToString()).ToList();

            if (engines.Count == 0)
            {
                return Success(result);
            }

            var timezoneStatus = new DiagnosticResult { DisplayName = Resources.LibCode_SO0_5, CurrentStatus = DiagnosticStatus.Success };

            foreach (var server in engines)
            {
                // A separate system connection is opened for each engine by its IP address.
                // Nothing here catches exceptions, so an engine that cannot be reached ends the
                // whole check with that exception.
                using (InformationServiceConnection infoCon = InformationServiceConnectionProvider.CreateSystemConnectionV3(server.IpAddress))
                using (InformationServiceCommand infocomm = new InformationServiceCommand("SELECT MachineName, OSVersion, TimeZone FROM Orion.Environment", infoCon))
                using (InformationServiceDataReader infoDataReader = infocomm.ExecuteReader())
                {
                    // Only the first row is read. An engine that returns no row adds no line and
                    // leaves the status unchanged.
                    if (infoDataReader.Read())
                    {
                        var infoZone = infoDataReader[2].ToString();
                        result += Environment.NewLine + string.Format(Resources.LibCode_SO0_8, server.ServerType, server.ServerName, infoZone);

                        // The comparison is ordinal and case-sensitive. For example, "UTC" and
                        // "Coordinated Universal Time" count as different zones.
                        if (infoZone.Equals(sqlTimeZone)) continue;

                        // Primary and other engines set the same warning and resolution. The else
                        // branch writes only while the status is still Success, so once a warning
                        // is set, later mismatches change nothing.
                        if (EngineHelper.IsPrimaryEngine(server))
                        {
                            timezoneStatus.CurrentStatus = DiagnosticStatus.Warning;
                            timezoneStatus.Resolution = Resources.LIBCODE_YK0_26;
                        }
                        else if (timezoneStatus.CurrentStatus == DiagnosticStatus.Success)
                        {
                            timezoneStatus.CurrentStatus = DiagnosticStatus.Warning;
                            timezoneStatus.Resolution = Resources.LIBCODE_YK0_26;
                        }
                    }
                }
            }

            // On any mismatch, the LibCode_SO0_16 heading is placed before the accumulated
            // per-engine lines.
            if (timezoneStatus.CurrentStatus != DiagnosticStatus.Success)
            {
                result = Resources.LibCode_SO0_16 + Environment.NewLine + result;
            }
            timezoneStatus.Explanation = result;
            return timezoneStatus;
        }

        /// <summary>
        /// Reads the SQL Server host's zone in two steps. First it reads TimeZoneKeyName under
        /// TimeZoneInformation, then the Std value of that zone's key under Time Zones, and it
        /// returns the Std value. Exceptions from either query are logged at info level and
        /// swallowed rather than thrown.
        /// </summary>
        internal static string GetSqlServerTimeZone()
        {
            //nolint:sqlquery
            string sql = @"DECLARE @TimeZone VARCHAR(50)
EXEC master.dbo.xp_regread 'HKEY_LOCAL_MACHINE',
'SYSTEM\CurrentControlSet\Control\TimeZoneInformation',
'TimeZoneKeyName',@TimeZone OUT
SELECT @TimeZone";
            object sqlTimeZone = null;

            try
            {
                using (var cmd = SqlHelper.GetTextCommand(sql))
                {
                    sqlTimeZone = SqlHelper.ExecuteScalar(cmd);
                }
            }
            catch (Exception ex)
            {
                Log.InfoFormat("Failed to query SQL Server time zone.\r\n{0}", ex);
            }

            // str holds the key name from the first query, or null, and is appended to the Time
            // Zones path for the second query.
            string str = sqlTimeZone == null || sqlTimeZone == DBNull.Value ? null : sqlTimeZone.ToString();

            //nolint:sqlquery
            sql = @"DECLARE @TimeZone VARCHAR(50)
EXEC master.dbo.xp_regread 'HKEY_LOCAL_MACHINE',
@TimeZoneKey,
'Std',@TimeZone OUT
SELECT @TimeZone";

            try
            {
                using (var cmd = SqlHelper.GetTextCommand(sql))
                {
                    // The key path is passed as a parameter rather than spliced into the SQL text.
                    // With a null str the path ends at the Time Zones key itself.
                    cmd.Parameters.AddWithValue("@TimeZoneKey", @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Time Zones\" + str);
                    sqlTimeZone = SqlHelper.ExecuteScalar(cmd);
                }
            }
            catch (Exception ex)
            {
                Log.InfoFormat("Failed to query SQL Server time zone.\r\n{0}", ex);
            }

            // A DBNull from xp_regread, which occurs when the value is absent, is mapped to null,
            // so callers see a single "no zone" case.
            return sqlTimeZone == null || sqlTimeZone == DBNull.Value ? null : sqlTimeZone.ToString();
        }

        /// <summary>
        /// The property builds a new array on each access, and CheckOslocale matches against it
        /// ignoring case.
        /// </summary>
        private static IEnumerable<string> SupportedCultures => new[] { "en-US", "en-GB", "de-DE", "ja-JP", "zh-CN" };
    }
}
