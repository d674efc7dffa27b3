/*
 * Stores diagnostic results in the ActiveDiagnosticsDetail table, removes old rows, and reads two
 * yes-or-no values from the database. Save serializes a node and its arguments to JSON and inserts
 * one row tagged with the server id, the job id and the UTC finish time. DeleteOld and
 * DeleteOldTopology remove aged rows under two different retention rules. The two properties each
 * run a query through GetBoolValue, which defaults to true. Every public operation catches its own
 * exceptions and logs them only when a logger was supplied.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using ValteMex.Data.SQL;

namespace ValteMex.Administration.ActiveDiagnosticsService
{
    public class ActiveDiagnosticsServiceDataAccess : IActiveDiagnosticsServiceDataAccess
    {
        private readonly ILogger log;
        private readonly IEngineIdProvider engineIdProvider;

        /// <summary>
        /// ISNULL makes a setting row with a null Value count as enabled; when no row exists,
        /// GetBoolValue keeps its default of true.
        /// </summary>
        private const string SettingsSql = @"
            SELECT ISNULL(Value, 'True') FROM Setting WHERE Name = 'ValteMex.Data.MaintenanceSettings.DailyMaintenanceDiagnosticsEnabled'
        ";

        private const string IsStandBySql = @"
				SELECT CASE WHEN
					x.IsStandby = 1 OR x.IsActive = 0 THEN 'True' ELSE 'False' END
				FROM (
				    SELECT
				    CASE WHEN hapm.HostName IS NOT NULL AND hapm.PoolMemberType LIKE '%Standby' THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END AS IsStandby,
                    CASE WHEN os.ServerType = 'AdditionalWebsite' OR en.EngineId IS NOT NULL THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END AS IsActive
                    FROM OrionServers os WITH (NOLOCK)
                    LEFT JOIN HA_PoolMembers hapm WITH (NOLOCK) ON hapm.HostName = os.HostName
                    LEFT JOIN Engines en WITH (NOLOCK) ON os.HostName = en.ServerName WHERE os.OrionServerID = @ServerId
                ) x
        ";

        private const string SaveSql = @"INSERT INTO ActiveDiagnosticsDetail ([MethodName], [ClassName], [EngineID], [EndDate],
                [Duration], [Status], [Json], [JobID], [InputData])
                VALUES (@MethodName, @ClassName, @EngineID, @EndDate, @Duration, @Status, @Json, @JobID, @InputData);";

        /// <summary>
        /// Keeps every row from the first day of the month two months back. Older rows are deleted,
        /// except the earliest row for each class, method, engine and calendar month. Run on 15
        /// May, the cutoff is 1 March, and of the February rows only each group's first by EndDate
        /// survives; all rows that share that earliest EndDate are kept.
        /// </summary>
        private const string DeleteSql = @"DECLARE @startDate DATETIME
            SET @startDate = DATEADD(MONTH, -2, GETDATE())
            SET @startDate = DATEFROMPARTS(YEAR(@startDate), MONTH(@startDate), 1)

            DELETE a FROM ActiveDiagnosticsDetail a
            LEFT JOIN
            (
	            SELECT x.ClassName, x.MethodName, x.EngineID, x.EndDate, x.rownum
	            FROM (
		            SELECT ClassName, MethodName, EngineID, EndDate,
			            ROW_NUMBER() OVER (PARTITION BY ClassName, MethodName, EngineID,
			            YEAR(EndDate), MONTH(EndDate) ORDER BY EndDate) as rownum
		            FROM ActiveDiagnosticsDetail
	            ) x WHERE x.rownum = 1
            ) p ON p.ClassName = a.ClassName and a.MethodName = p.MethodName and a.EngineID = p.EngineID and a.EndDate = p.EndDate
            WHERE p.rownum IS NULL AND a.EndDate < @startDate";
        
         /// <summary>
         /// Removes only rows saved with input arguments, once more than two day boundaries have
         /// passed since EndDate; a row that ended on the 10th is deleted from the 13th on.
         /// </summary>
         private const string DeleteTopologySql =
             @"DECLARE @StartDate DATETIME = GETDATE()
            DELETE FROM ActiveDiagnosticsDetail
            WHERE InputData IS NOT NULL AND DATEDIFF(DAY, EndDate, @StartDate) > 2";

        public ActiveDiagnosticsServiceDataAccess(IEngineIdProvider engineIdProvider)
        {
            Require.NotNull(engineIdProvider, nameof(engineIdProvider));

            this.engineIdProvider = engineIdProvider;
        }

        /// <summary>
        /// The logger is set only by this constructor; the other one leaves log null, and errors
        /// are then not logged.
        /// </summary>
        public ActiveDiagnosticsServiceDataAccess(Func<Type, ILogger> loggerFactory, IEngineIdProvider engineIdProvider) : this(engineIdProvider)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            log = loggerFactory.Invoke(GetType());
        }

        public virtual void DeleteOld()
        {
            // Failures are logged and not thrown, so a failed delete does not interrupt its
            // caller.
            try
            {
                using (var command = SqlHelper.GetTextCommand(DeleteSql))
                {
                    SqlHelper.ExecuteNonQuery(command);
                }
            }
            catch (Exception ex)
            {
                log?.Error($"DeleteOld: {ex}");
            }
        }

        public virtual void DeleteOldTopology()
        {
            try
            {
                using (var command = SqlHelper.GetTextCommand(DeleteTopologySql))
                {
                    SqlHelper.ExecuteNonQuery(command);
                }
            }
            catch (Exception ex)
            {
                log?.Error("DeleteOldTopology: ", ex);
            }
        }

        public virtual bool Save(DiagnosticNode node, Guid jobId, object[] args)
        {
            // Returns false after any failure, including the server id lookup and serialization.
            // Null args are stored as a database NULL instead of being serialized.
            try
            {
                var engineId = engineIdProvider.GetOrionServerId();
                string json = GetSerializedObject(node);
                var sArgs = args != null ? GetSerializedObject(args) : null;
                SaveSingleNode(json, node, jobId, engineId, sArgs);
            }
            catch (Exception ex)
            {
                log?.Error($"Save exception for {jobId}: {ex}");
                return false;
            }
            return true;
        }

        public bool IsDailyMaintenanceDiagnosticsEnabled
        {
            get
            {
                return GetBoolValue(SettingsSql);
            }
        }
        
        public bool IsStandBy
        {
            get
            {
                // The server id is looked up on every read, and each read queries the database
                // again.
                var paramsDictionary = new Dictionary<string, int>
                {
                    {"ServerId", engineIdProvider.GetOrionServerId()}
                };

                return GetBoolValue(IsStandBySql, paramsDictionary);
            }
        }

        private static void SaveSingleNode(string json, DiagnosticNode node, Guid jobId, int engineId, string inputData)
        {
            using (var command = SqlHelper.GetTextCommand(SaveSql))
            {
                command.Parameters.AddWithValue("MethodName", node.DiagnosticMethod.Name);
                command.Parameters.AddWithValue("ClassName", GetClassName(node));
                // Stored in UTC. Duration is truncated to whole milliseconds, so 1.9 ms is saved
                // as 1.
                command.Parameters.AddWithValue("EndDate", node.FinishTime.ToUniversalTime());
                command.Parameters.AddWithValue("Duration", (int)node.Duration.TotalMilliseconds);
                command.Parameters.AddWithValue("Status", node.CurrentStatus);
                command.Parameters.AddWithValue("Json", json);
                command.Parameters.AddWithValue("EngineID", engineId);
                command.Parameters.AddWithValue("JobID", jobId);
                command.Parameters.AddWithValue("InputData", (object)inputData ?? DBNull.Value);
                SqlHelper.ExecuteNonQuery(command);
            }
        }

        private static string GetClassName(DiagnosticNode node)
        {
            // Keeps the text after the last dot, so A.B.Checks becomes Checks; a name without dots
            // is kept whole.
            return node.DiagnosticMethod.ClassName.Split('.').Last();
        }

        private static string GetSerializedObject(object objectToSerialize)
        {
            using (StringWriter sw = new StringWriter())
            {
                // The JSON writer is disposed before the StringWriter is read, so all output is
                // flushed; a default JsonSerializer with no custom settings is used.
                using (JsonWriter jsonWriter = new JsonTextWriter(sw))
                {
                    var ser = new JsonSerializer();
                    ser.Serialize(jsonWriter, objectToSerialize);
                }
                return sw.ToString();
            }
        }

        private bool GetBoolValue(string sql, Dictionary<string, int> paramsDictionary = null)
        {
            // True is what the caller gets when the query fails or returns no row.
            var res = true;

            try
            {
                using (var command = SqlHelper.GetTextCommand(sql))
                {
                    if (paramsDictionary != null)
                    {
                        foreach (var keyValue in paramsDictionary)
                        {
                            command.Parameters.AddWithValue(keyValue.Key, keyValue.Value);
                        }
                    }

                    using (var reader = SqlHelper.ExecuteReader(command))
                    {
                        if (reader.Read())
                        {
                            // TryParse accepts only True or False, in any letter case; any other
                            // text, such as 1, sets res to false.
                            Boolean.TryParse(reader[0].ToString(), out res);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log?.Error($"GetBoolValue: {ex}, sql: {sql}");
            }

            return res;
        }

    }
}
