/*
 * Diagnoses map files stored in the MapStudioFiles table: one check warns about maps locked for at
 * least eight hours, the other warns about maps flagged as deleted. Both read the table through
 * DatabaseFunctions.CreateConnection and return a Warning whose resolution text embeds a
 * ready-made SQL statement built from file names or ids. CheckLockedMaps loads all locked rows
 * into a DataTable; AreThereLockedMaps, BuildDescription and BuildResolution then each re-apply
 * the same eight-hour filter to that table against DateTime.Now.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.Common;
using DataRow = System.Data.DataRow;
using DataTable = System.Data.DataTable;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    [DiagnosticSuite(typeof(Resources), "LIBCODE_MY_07")]
    public class NetworkAtlasSuite : DiagnosticSuite
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Minimum lock age before a map is reported; a map locked at 09:00 qualifies from 17:00
        /// onward.
        /// </summary>
        private static readonly TimeSpan TimeToLock = new TimeSpan(8, 0, 0);

        [Diagnostic(typeof(Resources), "LIBCODE_MY_06", Priority = 3, ExecutionOptions = SuiteExecutionScenarioOptions.ALL, DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection", KnowledgeBaseId = "MT95854", EngineOptions = SuiteExecutionEngineOptions.OrionServer)]
        public IDiagnosticResult CheckLockedMaps()
        {
            try
            {
                DataTable result = new DataTable();

                using (SqlConnection conn = DatabaseFunctions.CreateConnection())
                {
                    // Loads every locked row regardless of age; the age filter is applied in
                    // memory afterwards.
                    using (SqlCommand cmd = new SqlCommand("SELECT FileName, LockDate FROM MapStudioFiles WHERE LockUser IS NOT NULL", conn))
                    using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                    {
                        adapter.Fill(result);
                    }
                }

                // Rows locked for less than eight hours don't count, so a table holding only
                // recent locks yields Success.
                if (AreThereLockedMaps(result))
                {
                    return new DiagnosticResult
                    {
                        CurrentStatus = DiagnosticStatus.Warning,
                        Explanation = BuildDescription(result),
                        Resolution = BuildResolution(result),
                        KnowledgeBaseId = "MT95854"
                    };
                }

                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Success,
                    Explanation = Resources.LockedMapsTestSuccessMessage
                };
            }
            catch (Exception ex)
            {
                // The exception detail reaches the caller only through the Explanation of the
                // Error result returned next.
                Log.Error("Network Atlas Suite: could not unlock the locked maps");
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Error,
                    Explanation = ex.Message,
                    KnowledgeBaseId = "MT95854"
                };
            }
        }

        [Diagnostic(typeof(Resources), "SqlServerDeletedMaps", Priority = 2, DependsOn = "DatabaseConnectionDiagnosticSuite.OpenDatabaseConnection", KnowledgeBaseId = "MT103632", EngineOptions = SuiteExecutionEngineOptions.OrionServer, ExecutionOptions =  SuiteExecutionScenarioOptions.MessageAttributes)]
        public IDiagnosticResult CheckDeletedMaps()
        {
            // Both lists are filled in step, so index i in each refers to the same row.
            var fileIds = new List<string>();
            var fileNames = new List<string>();
            using(var connection = DatabaseFunctions.CreateConnection())
            using(var command = new SqlCommand("SELECT FileId, FileName from MapStudioFiles where IsDeleted = 1", connection))
            {
                using (var dataReader = command.ExecuteReader())
                {
                    while (dataReader.Read())
                    {
                        fileIds.Add(dataReader[0].ToString());
                        fileNames.Add(dataReader[1].ToString());
                    }
                }    
            }

            // With no deleted rows the check succeeds; otherwise a Warning listing the maps is
            // built.
            if (fileIds.Count == 0)
                return Success(Resources.SqlServerDeletedMapsSuccess);

            var diagnosticResult = new DiagnosticResult();

            // Quotes each id, doubles embedded single quotes for SQL and appends a comma; ids 5
            // and 7 give '5','7', and the next line strips the trailing comma to leave '5','7'.
            var queriedIds = String.Concat(fileIds.Select(fileId => $"'{fileId.Replace("'", "''")}',"));
            queriedIds = queriedIds.Substring(0, queriedIds.Length - 1);
            // Each file name is put on its own line, in single quotes, after the explanation text.
            var affectedMaps = String.Concat(fileNames.Select(n => $"{Environment.NewLine}'{n}'"));
            diagnosticResult.Explanation = String.Format("{0} {1}", Resources.SqlServerDeletedMapsExplanation, affectedMaps);
            // The quoted id list fills the placeholder in the resource's resolution format.
            diagnosticResult.Resolution = String.Format(Resources.SqlServerDeletedMapsResolution, queriedIds) + Environment.NewLine;
            diagnosticResult.KnowledgeBaseId = "MT103632";
            diagnosticResult.CurrentStatus = DiagnosticStatus.Warning;
            return diagnosticResult;
        }

        #region PrivateMethods

        /// <summary>
        /// Lists the names of maps locked at least eight hours, one per line, and picks singular or
        /// plural wording by their count; a null table throws.
        /// </summary>
        private string BuildDescription(DataTable lockedMaps)
        {
            if (lockedMaps == null)
            {
                throw new Exception("Cannot build description");
            }

            var sb = new StringBuilder();

            var lockedMapsForOneDay = lockedMaps.Rows.Cast<DataRow>().Where(dataRow =>
                DateTime.Now - ((DateTime) dataRow["LockDate"]) >= TimeToLock).ToList();

            string text = lockedMapsForOneDay.Count == 1 ? "object is" : "objects are";
            for (int i = 0; i < lockedMapsForOneDay.Count; i++)
            {
                sb.Append(lockedMapsForOneDay[i]["FileName"]).Append(Environment.NewLine);
            }

            return string.Format(Resources.LockedMapsTestWarningMessage, text, sb);
        }

        /// <summary>
        /// Builds one UPDATE that clears lock user, lock date and computer name for every map
        /// locked at least eight hours, joining names with OR; maps A and B give WHERE FileName =
        /// 'A' OR FileName = 'B';. The first row is read before the loop, so the filtered list must
        /// hold at least one row.
        /// </summary>
        private static string BuildResolution(DataTable lockedMaps)
        {
            if (lockedMaps == null)
            {
                throw new Exception("Cannot build resolution string");
            }

            var sb = new StringBuilder();

            var lockedMapsForOneDay = lockedMaps.Rows.Cast<DataRow>().Where(dataRow =>
                DateTime.Now - ((DateTime)dataRow["LockDate"]) >= TimeToLock).ToList();

            string text = lockedMapsForOneDay.Count == 1 ? "object" : "objects";
            sb.Append("UPDATE MapStudioFiles SET LockUser = NULL, LockDate = NULL, ComputerName = NULL WHERE");
            // Single quotes in names are doubled so each name stays inside its SQL string literal.
            sb.Append(string.Format(" FileName = '{0}'", lockedMapsForOneDay[0]["FileName"].ToString().Replace("'", "''")));
            for (int i = 1; i < lockedMapsForOneDay.Count; i++)
            {
                sb.Append(string.Format(" OR FileName = '{0}'", lockedMapsForOneDay[i]["FileName"].ToString().Replace("'", "''")));
            }
            sb.Append(";");
            sb.Append(Environment.NewLine);

            return string.Format(Resources.LockedMapsTestResolutionMessage, text, sb);
        }

        /// <summary>
        /// Returns true as soon as one row is at least eight hours old; a null or empty table gives
        /// false. Casting a DBNull LockDate throws, which CheckLockedMaps turns into an Error
        /// result.
        /// </summary>
        private static bool AreThereLockedMaps(DataTable lockedMaps)
        {
            if (lockedMaps == null)
            {
                return false;
            }

            for (int i = 0; i < lockedMaps.Rows.Count; i++)
            {
                if (DateTime.Now - ((DateTime) lockedMaps.Rows[i]["LockDate"]) >= TimeToLock)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
