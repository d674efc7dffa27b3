/*
 * Queries the MapStudioFiles table for two problems: map files whose lock is at least eight hours
 * old, and files flagged as deleted. CheckLockedMaps loads every locked row into a DataTable and
 * asks AreThereLockedMaps whether any lock has passed TimeToLock. Only then does it build the
 * explanation and a ready-to-run UPDATE statement from that same table. CheckDeletedMaps reads
 * rows directly and returns their ids and names in the explanation and resolution. Results are
 * Passed or Failed_ActionRequired, and an error in the locked-maps check turns into CheckFailed.
 */
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Strings = ValteMex.Orion.ActiveDiagnostics.Strings;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites
{
    [DiagnosticSuite(typeof (Strings.Resources), "LIBCODE_MY_07")]
    public class NetworkAtlasSuite : DiagnosticSuite
    {
        private static readonly Log Log = new Log();

        [Diagnostic(typeof(Strings.Resources), "LIBCODE_MY_06",
            Priority = 3,
            ExecutionOptions = SuiteExecutionScenarioOptions.ALL,
            KnowledgeBaseId = "MT95854",
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck",
            EngineOptions = SuiteExecutionEngineOptions.MainEngineOnly)]
        public IDiagnosticResult CheckLockedMaps()
        {
            try
            {
                // The query returns every locked row regardless of age; the age filter is applied
                // afterwards in memory, so recent locks can sit in the table without ever being
                // reported.
                var table = new DataTable();

                using (var connection = DatabaseFunctions.CreateConnection())                
                using (var sqlCommand = new SqlCommand("SELECT FileName, LockDate FROM MapStudioFiles WHERE LockUser IS NOT NULL", connection))
                using (var dataAdapter = new SqlDataAdapter(sqlCommand))
                {
                    dataAdapter.Fill(table);
                }

                // Explanation and resolution are built only when at least one lock is old enough;
                // BuildResolution depends on this because it reads the first expired row without
                // checking the count.
                if (AreThereLockedMaps(table))
                {
                    return new DiagnosticResult
                        {
                            CurrentStatus = DiagnosticStatus.Failed_ActionRequired,
                            Explanation = BuildDescription(table),
                            Resolution = BuildResolution(table),
                            KnowledgeBaseId = "MT95854"
                        };
                }

                return new DiagnosticResult
                    {
                        CurrentStatus = DiagnosticStatus.Passed,
                        Explanation = Strings.Resources.LockedMapsTestSuccessMessage,
                    };

            }
            catch (Exception exception)
            {
                // The exception is not passed to the log; its message goes only into the result's
                // explanation.
                Log.Error("Network Atlas Suite: could not unlock the locked maps");

                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.CheckFailed,
                    Explanation = exception.Message,
                    KnowledgeBaseId = "MT95854",
                };
            }
        }

        [Diagnostic(typeof(Strings.Resources), "SqlServerDeletedMaps",
            Priority = 2,
            ExecutionOptions = SuiteExecutionScenarioOptions.VersionUpgrade | SuiteExecutionScenarioOptions.Troubleshooting | SuiteExecutionScenarioOptions.PreUpgradeChecksStandalone,
            KnowledgeBaseId = "MT103632",
            DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck",
            EngineOptions = SuiteExecutionEngineOptions.MainEngineOnly)]
        public IDiagnosticResult CheckDeletedMaps()
        {
            var fileIds = new List<string>();
            var fileNames = new List<string>();
            var query = "SELECT FileId, FileName from MapStudioFiles where IsDeleted = 1";
            // use connction and reader to get the results and store it in strings
            using (var conn = DatabaseFunctions.CreateConnection())
            using (var cmd = new SqlCommand(query, conn))
            using (var rdr = cmd.ExecuteReader())
            {
                // Columns are read by position, so index 0 is FileId and index 1 is FileName,
                // matching the SELECT order; both lists grow together and always have the same
                // length.
                while (rdr.Read())
                {
                    fileIds.Add(rdr[0].ToString());
                    fileNames.Add(rdr[1].ToString());
                }
            }
            //if no results indicated success
            if (fileIds.Count == 0)
                return Success(Strings.Resources.SqlServerDeletedMapsSuccess);

            //if results get the ids, names and return the diagnostic result containing that as error
            var result = new DiagnosticResult();
            // Builds a quoted, comma-separated list for the resolution template: ids 5 and 9 give
            // "'5','9',", and Substring then drops the trailing comma to leave "'5','9'". The
            // empty case already returned above, so there is always a comma to remove.
            var ids = String.Concat(fileIds.Select(fileId => $"'{fileId}',"));
            ids = ids.Substring(0, ids.Length - 1);
            // Each name goes on its own line, in quotes, after the explanation text.
            var names = String.Concat(fileNames.Select(n => $"{Environment.NewLine}'{n}'"));
            result.Explanation = $"{Strings.Resources.SqlServerDeletedMapsExplanation} {names}";
            result.Resolution = String.Format(Strings.Resources.SqlServerDeletedMapsResolution, ids) + Environment.NewLine;
            result.KnowledgeBaseId = "MT103632";
            result.CurrentStatus = DiagnosticStatus.Failed_ActionRequired;
            return result;
        }

        private string BuildDescription(DataTable lockedMaps)
        {
            if (lockedMaps == null)
            {
                throw new Exception("Cannot build description");
            }

            var description = new StringBuilder();
            // Keeps only rows whose LockDate is at least TimeToLock in the past, the same test
            // AreThereLockedMaps uses; the count then picks singular or plural wording for the
            // message.
            var expiredLockedMaps = lockedMaps.Rows.Cast<DataRow>().Where(dataRow => DateTime.Now - (DateTime) dataRow["LockDate"] >= TimeToLock).ToList();
            var objectWord = expiredLockedMaps.Count == 1 ? "object is" : "objects are";

            for (var i = 0; i < expiredLockedMaps.Count; ++i)
            {
                description.Append(expiredLockedMaps[i]["FileName"]).Append(Environment.NewLine);
            }

            return string.Format(Strings.Resources.LockedMapsTestWarningMessage, objectWord, description);
        }

        private static string BuildResolution(DataTable lockedMaps)
        {
            if (lockedMaps == null)
            {
                throw new Exception("Cannot build resolution string");
            }

            var description = new StringBuilder();
            var expiredLockedMaps = lockedMaps.Rows.Cast<DataRow>().Where(dataRow => DateTime.Now - (DateTime)dataRow["LockDate"] >= TimeToLock).ToList();
            var objectWord = expiredLockedMaps.Count == 1 ? "object" : "objects";

            // Builds a single UPDATE that clears the lock columns for every expired file: the
            // first name follows WHERE and each further name is joined with OR, so two files give
            // WHERE FileName = 'a' OR FileName = 'b';.
            description.Append("UPDATE MapStudioFiles SET LockUser = NULL, LockDate = NULL, ComputerName = NULL WHERE");
            description.Append($" FileName = '{EscapeSqlLiteral(expiredLockedMaps[0]["FileName"])}'");


            for (var i = 1; i < expiredLockedMaps.Count; ++i)
            {
                description.Append($" OR FileName = '{EscapeSqlLiteral(expiredLockedMaps[i]["FileName"])}'");
            }

            description.Append(";");
            description.Append(Environment.NewLine);

            return string.Format(Strings.Resources.LockedMapsTestResolutionMessage, objectWord, description);
        }

        /// <summary>
        /// Doubles each single quote so a name such as it's map becomes it''s map inside the quoted
        /// literal of the generated statement.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return Convert.ToString(value)?.Replace("'", "''");
        }

        private static bool AreThereLockedMaps(DataTable lockedMaps)
        {
            if (lockedMaps == null)
            {
                return false;
            }

            for (var i = 0; i < lockedMaps.Rows.Count; ++i)
            {
                // Stops at the first lock that is at least TimeToLock old: a lock set nine hours
                // ago returns true, while one set seven hours ago is skipped.
                if (DateTime.Now - (DateTime) lockedMaps.Rows[i]["LockDate"] >= TimeToLock)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The eight-hour age threshold used by all three expiry checks; a new TimeSpan is created
        /// on each read.
        /// </summary>
        private static TimeSpan TimeToLock
        {
            get { return new TimeSpan(8, 0, 0); }
        }
    }
}
