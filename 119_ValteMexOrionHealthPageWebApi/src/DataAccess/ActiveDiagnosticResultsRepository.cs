/*
 * Reads active diagnostic results from the SQL database and turns each row into an
 * ActiveDiagnosticResult. The parameterless List and the filtered List query the latest result per
 * test and engine. The job-based List instead queries the rows of the given jobs. Both pass every
 * row through CreateResultFromReader and then ApplyFilters, which trims the list in memory.
 * GetDetails fetches one row's Json column and returns it as a DiagnosticNode. Each query method
 * logs a failure and rethrows it.
 */
namespace ValteMex.Orion.HealthPage.WebApi.DataAccess
{
    using Newtonsoft.Json;
    using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
    using ValteMex.Data.SQL;
    using ValteMex.Orion.HealthPage.WebApi.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ValteMex.Logging;
    using System.Data;

    public class ActiveDiagnosticResultsRepository : IActiveDiagnosticResultsRepository
    {
        /// <summary>
        /// Keeps only rows from the last seven days whose engine is listed in OrionServers. It
        /// ranks them newest EndDate first for each MethodName, ClassName and EngineId, then joins
        /// rank 1 back to the detail table to fetch the full columns. Two rows that share the same
        /// newest EndDate both come back. IsSilenced comes from the joined silenced-check row's
        /// DateEntered, with 0 used where no row joined. The &lt;silenced&gt; marker is replaced
        /// before running.
        /// </summary>
        private const string ListSql = @"WITH Ranked AS (
SELECT ad.MethodName, ad.ClassName, ad.EngineId, ad.EndDate, CAST(ISNULL(s.DateEntered, 0) AS BIT) AS IsSilenced,
ROW_NUMBER() OVER (PARTITION BY ad.MethodName, ad.ClassName, ad.EngineId ORDER BY ad.EndDate DESC) AS rownum
FROM ActiveDiagnosticsDetail ad (NOLOCK) 
LEFT JOIN ActiveDiagnosticsSilencedChecks s ON s.MethodName = ad.MethodName AND s.ClassName = ad.ClassName 
WHERE <silenced> ad.EndDate > DATEADD(DAY, -7, GETDATE())
AND ad.EngineID IN (SELECT OrionServerID FROM OrionServers (NOLOCK)))
SELECT a.MethodName, a.ClassName, a.EngineId, a.EndDate, a.JobID, a.Duration, a.[Status], a.[Json], r.IsSilenced 
FROM ActiveDiagnosticsDetail a (NOLOCK) 
INNER JOIN Ranked r ON r.MethodName = a.MethodName AND a.ClassName = r.ClassName AND a.EngineId = r.EngineId 
AND a.EndDate = r.EndDate AND r.rownum = 1";

        private const string ListByJobSql = @"SELECT ad.*, CAST(ISNULL(s.DateEntered, 0) AS BIT) AS IsSilenced 
FROM ActiveDiagnosticsDetail ad (NOLOCK) 
LEFT JOIN ActiveDiagnosticsSilencedChecks s ON s.MethodName = ad.MethodName AND s.ClassName = ad.ClassName 
WHERE JobID IN (<jobIds>)";

        /// <summary>
        /// Picks one test run by engine, test names and end date. GetDetails passes the end date as
        /// UTC.
        /// </summary>
        private const string GetDetailsSql = @"SELECT Json FROM ActiveDiagnosticsDetail 
WHERE MethodName=@MethodName AND ClassName=@ClassName AND EngineId=@EngineId AND EndDate=@EndDate";

        private readonly ICategoryRepository categoryRepository;

        public ActiveDiagnosticResultsRepository(ICategoryRepository categoryRepository)
        {
            this.categoryRepository = categoryRepository;
        }

        private static readonly Log Log = new Log();

        public List<ActiveDiagnosticResult> List()
        {
            // No server or status filter, and silenced tests are included.
            return this.List(null, null, true);
        }

        public List<ActiveDiagnosticResult> List(List<Guid> jobIds, IList<int> serverIdFilters)
        {
            // Rejected up front, because an empty list would leave the IN clause with nothing in
            // it.
            if (jobIds == null || jobIds.Count == 0)
            {
                throw new ArgumentException("JobIds cannot be empty");
            }

            // Builds a quoted, comma-separated list that is used only in the trace message. For
            // example, two ids give 'id1','id2' once Substring drops the trailing comma.
            var jobFilter = jobIds.Select(j => $"'{j}',");
            var jobs = string.Concat(jobFilter);
            var jobsDelimited = jobs.Substring(0, jobs.Length - 1);

            Log.TraceFormat("List AD results for jobs (jobId: {0})", jobsDelimited);

            var results = new List<ActiveDiagnosticResult>();

            try
            {
                // The query itself uses one parameter per id. For example, three ids give
                // @JobId0,@JobId1,@JobId2, and the loop below fills them in the same order.
                var jobParameters = string.Join(",", jobIds.Select((j, i) => $"@JobId{i}"));
                var listSql = ListByJobSql.Replace("<jobIds>", jobParameters);
                using (var command = SqlHelper.GetTextCommand(listSql))
                {
                    for (var i = 0; i < jobIds.Count; i++)
                    {
                        command.Parameters.AddWithValue($"@JobId{i}", jobIds[i]);
                    }

                    using (var reader = SqlHelper.ExecuteReader(command))
                    {
                        while (reader.Read())
                        {
                            var item = this.CreateResultFromReader(reader);
                            results.Add(item);
                        }
                    }
                }

                // No status filter is passed here, so only serverIdFilters can drop rows.
                this.ApplyFilters(results, serverIdFilters, null);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("List(jobIds) error: " + ex);
                throw;
            }

            return results;
        }

        public List<ActiveDiagnosticResult> List(IList<int> serverIdFilters, IList<DiagnosticStatus> statusFilters, bool includeSilenced = true)
        {
            Log.TraceFormat("List AD results (includeSilenced: {0})", includeSilenced);

            var results = new List<ActiveDiagnosticResult>();

            try
            {
                // Excluding silenced tests adds a condition that keeps only rows with no matching
                // silenced-check entry. Including them just removes the marker.
                var listSql = ListSql.Replace("<silenced>", includeSilenced ? "" : " s.DateEntered IS NULL AND ");

                using (var command = SqlHelper.GetTextCommand(listSql))
                using (var reader = SqlHelper.ExecuteReader(command))
                {
                    while (reader.Read())
                    {
                        var item = this.CreateResultFromReader(reader);
                        results.Add(item);
                    }
                }

                // Filtering runs after the query, on the full list read from the database.
                this.ApplyFilters(results, serverIdFilters, statusFilters);
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("List error: " + ex);
                throw;
            }

            return results;
        }

        public virtual DiagnosticNode GetDetails(int serverId, ActiveDiagnosticTest test, DateTime endDate)
        {
            Log.TraceFormat("Get AD result details (serverId: {0}, className: {1}, methodName: {2}, endDate: {3})", serverId, test.ClassName, test.MethodName, endDate);

            try
            {
                using (var command = SqlHelper.GetTextCommand(GetDetailsSql))
                {
                    command.Parameters.AddWithValue("@EngineId", serverId);
                    command.Parameters.AddWithValue("@MethodName", test.MethodName);
                    command.Parameters.AddWithValue("@ClassName", test.ClassName);
                    // Converted to UTC, the same kind CreateResultFromReader gives EndDate when
                    // reading it back, so an end date taken from a listed result finds its row.
                    command.Parameters.AddWithValue("@EndDate", endDate.ToUniversalTime());

                    using (var reader = SqlHelper.ExecuteReader(command))
                    {
                        // Only the first matching row is used.
                        if (reader.Read())
                        {
                            var json = DatabaseFunctions.GetString(reader, "Json");
                            var result = JsonConvert.DeserializeObject<DiagnosticNode>(json);
                            return result;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("GetDetails error: " + ex);
                throw;
            }

            // Reached only when no row matches.
            return null;
        }

        /// <summary>
        /// Removes rows in place, and a null or empty filter list means no filtering on that field.
        /// For example, engineIdFilters {2} keeps only results with ServerId 2, and a status filter
        /// then trims that remainder further.
        /// </summary>
        private void ApplyFilters(List<ActiveDiagnosticResult> results, IList<int> engineIdFilters, IList<DiagnosticStatus> statusFilters)
        {
            // filters
            if (engineIdFilters != null && engineIdFilters.Count > 0)
            {
                Log.TraceFormat("Applying engineIdFilters");

                results.RemoveAll(n => !engineIdFilters.Contains(n.ServerId));
            }

            if (statusFilters != null && statusFilters.Count > 0)
            {
                Log.TraceFormat("Applying statusFilters");

                results.RemoveAll(n => !statusFilters.Contains(n.Status));
            }
        }

        /// <summary>
        /// Maps one row to a result. Priority and both display names come from the deserialized
        /// Json column, and the category comes from the class name via categoryRepository. The
        /// other fields are read straight from columns, with Duration taken as milliseconds and
        /// EndDate as UTC.
        /// </summary>
        private ActiveDiagnosticResult CreateResultFromReader(IDataReader reader)
        {
            var engineId = DatabaseFunctions.GetInt32(reader, "EngineId");
            var className = DatabaseFunctions.GetString(reader, "ClassName");
            var methodName = DatabaseFunctions.GetString(reader, "MethodName");
            var json = DatabaseFunctions.GetString(reader, "Json");
            var node = JsonConvert.DeserializeObject<DiagnosticNode>(json);

            var status = DatabaseFunctions.GetInt32(reader, "Status");
            var statusDb = DiagnosticStatus.None;
            // A stored number outside the enum falls back to DiagnosticStatus.None and is logged,
            // rather than failing the row.
            if (Enum.IsDefined(typeof(DiagnosticStatus), status))
            {
                statusDb = (DiagnosticStatus) status;
            }
            else
            {
                Log.ErrorFormat("Unknown diagnostic status value {0}. Using status {1}", status, statusDb);
            }

            var test = new ActiveDiagnosticTest(className, methodName);
            var result = new ActiveDiagnosticResult(engineId, test.ToString())
            {
                Priority = node.Priority,
                Category = this.categoryRepository.GetTestCategory(className),
                DisplayName = node.DisplayName,
                DisplayNameInDefaultLocale = node.DisplayNameInDefaultLocale,
                Status = statusDb,
                EndDate = DatabaseFunctions.GetDateTime(reader, "EndDate", DateTimeKind.Utc),
                Duration = TimeSpan.FromMilliseconds(DatabaseFunctions.GetLong(reader, "Duration")),
                IsSilenced = DatabaseFunctions.GetBoolean(reader, "IsSilenced"),
                JobId = DatabaseFunctions.GetGuid(reader, "JobID")
            };
            return result;
        }
    }
}
