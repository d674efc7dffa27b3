/*
 * Counts discovery profiles whose EngineID matches no row in Engines and reports that count, as a
 * warning when it is above zero. The attributes run it only on the primary engine and after the
 * database connection check, so it can rely on DatabaseFunctions.CreateConnection working.
 */
using System.Data.SqlClient;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    [DiagnosticSuite(typeof(Resources), nameof(Resources.LIBCODE_AY0_1), EngineOptions = SuiteExecutionEngineOptions.RequiresPrimaryEngine)]
    public class DiscoveryProfilesDiagnosticSuite : DiagnosticSuite
    {
        [Diagnostic(typeof(Resources), nameof(Resources.LIBCODE_AY0_2), ExecutionOptions = SuiteExecutionScenarioOptions.DemoMode | SuiteExecutionScenarioOptions.Migration,
            KnowledgeBaseId = "MT85215", DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection", Priority = 3)]
        public IDiagnosticResult CheckIsValidEngineID()
        {
            object result;
            string resultMessage;

            // The connection and command are disposed before the result is examined, so only the
            // scalar value is kept after the using blocks.
            using (SqlConnection connection = DatabaseFunctions.CreateConnection())
            {
                string dbName = connection.Database;

                //nolint:sqlclean
                var query = "SELECT COUNT(ProfileID) AS Count FROM DiscoveryProfiles\r\n" +
                                   "                                   WHERE EngineID NOT IN (SELECT EngineID FROM Engines)";

                using (var command = new SqlCommand(query, connection))
                {
                    command.Parameters.AddWithValue("dbName", dbName);
                    // COUNT always returns exactly one row, so ExecuteScalar yields an int here (0
                    // when every profile has a known engine) rather than null, which the later
                    // cast relies on.
                    result = command.ExecuteScalar();
                }
            }

            resultMessage = string.Format(Resources.LIBCODE_AY0_3, result);

            // Any orphaned profile turns the result into a warning that carries the resolution
            // text and knowledge-base id. For example, a count of 2 warns and a count of 0
            // succeeds, with the same message in both cases.
            if ((int)result > 0)
            {
                var warning = Warning(resultMessage);
                warning.Resolution = Resources.LibCode_SO0_31;
                warning.KnowledgeBaseId = "MT85215";
                return warning;
            }
            return Success(resultMessage);
        }
    }
}
