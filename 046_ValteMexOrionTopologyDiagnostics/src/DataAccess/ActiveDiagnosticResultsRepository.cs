/*
 * Reads active diagnostic results from SQL for one Orion server, identified by host name. The list
 * queries keep, for each class, method, engine and input data combination, only the newest row
 * from the last seven days, and each row becomes an ActiveDiagnosticResult by deserializing its
 * Json column for the display text. Node pairs are matched by serializing them to the same JSON
 * text stored in InputData, and details are looked up by exact end date. Every database or mapping
 * failure is logged and rethrown to the caller.
 */
using Newtonsoft.Json;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using ValteMex.Logging;
using ValteMex.Data.SQL;
using ValteMex.Orion.TopologyDiagnostics.WebApi.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;

namespace ValteMex.Orion.TopologyDiagnostics.WebApi.DataAccess
{
	internal sealed class ActiveDiagnosticResultsRepository : IActiveDiagnosticResultsRepository
	{
		private static readonly Log s_log = new Log(typeof(ActiveDiagnosticResultsRepository));

		/// <summary>
		/// The Ranked CTE numbers rows per test and input newest first; joining back on rownum 1
		/// pulls the remaining columns of only the newest row, so older runs of the same test are
		/// not returned. Rows without InputData are left out.
		/// </summary>
		private const string ListSql =
			"WITH Ranked AS (\r\n" +
			"    SELECT a.MethodName, a.ClassName, a.EngineId, a.EndDate, a.InputData,\r\n" +
			"    ROW_NUMBER() OVER (PARTITION BY a.MethodName, a.ClassName, a.EngineId, a.InputData ORDER BY a.EndDate DESC) AS rownum\r\n" +
			"    FROM ActiveDiagnosticsDetail a (NOLOCK)\r\n" +
			"    INNER JOIN OrionServers s (NOLOCK) ON s.OrionServerID = a.EngineID\r\n" +
			"    WHERE s.HostName = @ServerName AND a.EndDate > DATEADD(DAY, -7, GETDATE()) AND a.InputData IS NOT NULL\r\n" +
			")\r\n" +
			"SELECT a.MethodName, a.ClassName, a.EndDate, a.Duration, a.[Status], a.[Json], a.InputData\r\n" +
			"FROM ActiveDiagnosticsDetail a (NOLOCK)\r\n" +
			"INNER JOIN Ranked r ON r.MethodName = a.MethodName AND a.ClassName = r.ClassName AND a.EngineId = r.EngineId\r\n" +
			"AND a.EndDate = r.EndDate AND a.InputData = r.InputData AND r.rownum = 1";

		/// <summary>
		/// Same ranking as ListSql but limited to one InputData value, which yields the latest
		/// result of each test for a single node pair.
		/// </summary>
		private const string ListSqlWithInputData =
			"WITH Ranked AS (\r\n" +
			"    SELECT a.MethodName, a.ClassName, a.EngineId, a.EndDate, a.InputData,\r\n" +
			"    ROW_NUMBER() OVER (PARTITION BY a.MethodName, a.ClassName, a.EngineId, a.InputData ORDER BY a.EndDate DESC) AS rownum\r\n" +
			"    FROM ActiveDiagnosticsDetail a (NOLOCK)\r\n" +
			"    INNER JOIN OrionServers s (NOLOCK) ON s.OrionServerID = a.EngineID\r\n" +
			"    WHERE s.HostName = @ServerName AND EndDate > DATEADD(DAY, -7, GETDATE()) AND InputData = @InputData\r\n" +
			")\r\n" +
			"SELECT a.MethodName, a.ClassName, a.EndDate, a.Duration, a.[Status], a.[Json] , a.InputData\r\n" +
			"FROM ActiveDiagnosticsDetail a (NOLOCK)\r\n" +
			"INNER JOIN Ranked r ON r.MethodName = a.MethodName AND a.ClassName = r.ClassName AND a.EngineId = r.EngineId\r\n" +
			"AND a.EndDate = r.EndDate AND a.InputData = r.InputData AND r.rownum = 1";

		/// <summary>
		/// Matches one stored run by server, test, exact EndDate and node pair, and returns only
		/// its Json.
		/// </summary>
		private const string GetDetailsSqlWithInputParameters =
			"SELECT [Json] FROM ActiveDiagnosticsDetail a (NOLOCK)\r\n" +
			"INNER JOIN OrionServers s (NOLOCK) ON s.OrionServerID = a.EngineID\r\n" +
			"WHERE s.HostName = @ServerName AND a.MethodName = @MethodName AND a.ClassName = @ClassName\r\n" +
			"AND a.EndDate = @EndDate AND a.InputData = @InputData";

		/// <summary>
		/// Returns the latest result of every test with input data on the server; an empty list if
		/// there are none.
		/// </summary>
		public List<ActiveDiagnosticResult> List(string serverName)
		{
			var results = new List<ActiveDiagnosticResult>();
			try
			{
				using (var cmd = SqlHelper.GetTextCommand(ListSql))
				{
					cmd.Parameters.AddWithValue("@ServerName", serverName);
					using (var reader = SqlHelper.ExecuteReader(cmd))
					{
						while (reader.Read())
						{
							results.Add(CreateResultFromReader(reader));
						}
					}
				}
			}
			catch (Exception ex)
			{
				s_log.Error("List error: ", ex);
				throw;
			}
			return results;
		}

		public List<ActiveDiagnosticResult> List(string serverName, int sourceNodeId, int destinationNodeId)
		{
			var results = new List<ActiveDiagnosticResult>();
			try
			{
				using (var cmd = SqlHelper.GetTextCommand(ListSqlWithInputData))
				{
					cmd.Parameters.AddWithValue("@ServerName", serverName);
					// The pair is serialized as a JSON array, e.g. source 3 and destination 7 give
					// [3,7], which must equal the stored InputData text exactly.
					cmd.Parameters.AddWithValue("@InputData", GetSerializedObject(new[] { sourceNodeId, destinationNodeId }));
					using (var reader = SqlHelper.ExecuteReader(cmd))
					{
						while (reader.Read())
						{
							results.Add(CreateResultFromReader(reader));
						}
					}
				}
			}
			catch (Exception ex)
			{
				s_log.Error("List error: ", ex);
				throw;
			}
			return results;
		}

		public DiagnosticNode GetDetails(string serverName, string className, string methodName, int sourceNodeId, int destinationNodeId, DateTime endDate)
		{
			s_log.TraceFormat("Get AD result details (serverName: {0}, className {1}, methodName: {2}, sourceNodeId: {3}, destinationNodeId: {4}, endDate: {5})",
				serverName, className, methodName, sourceNodeId, destinationNodeId, endDate);

			try
			{
				using (var cmd = SqlHelper.GetTextCommand(GetDetailsSqlWithInputParameters))
				{
					cmd.Parameters.AddWithValue("@ServerName", serverName);
					cmd.Parameters.AddWithValue("@ClassName", className);
					cmd.Parameters.AddWithValue("@MethodName", methodName);
					// The end date is converted to UTC before comparing, matching how EndDate is
					// read back as UTC in CreateResultFromReader; it must equal the stored value
					// exactly.
					cmd.Parameters.AddWithValue("@EndDate", endDate.ToUniversalTime());
					cmd.Parameters.AddWithValue("@InputData", GetSerializedObject(new[] { sourceNodeId, destinationNodeId }));

					using (var reader = SqlHelper.ExecuteReader(cmd))
					{
						// Only the first matching row is used; no row makes the method return
						// null.
						if (reader.Read())
						{
							var json = DatabaseFunctions.GetString(reader, "Json");
							return JsonConvert.DeserializeObject<DiagnosticNode>(json);
						}
					}
				}
			}
			catch (Exception ex)
			{
				s_log.Error("GetDetails error: ", ex);
				throw;
			}
			return null;
		}

		private ActiveDiagnosticResult CreateResultFromReader(System.Data.IDataReader reader)
		{
			var className = DatabaseFunctions.GetString(reader, "ClassName");
			var methodName = DatabaseFunctions.GetString(reader, "MethodName");

			// Display name, priority, resolution and explanation all come from this Json document,
			// not from columns.
			var json = DatabaseFunctions.GetString(reader, "Json");
			var diagnosticNode = JsonConvert.DeserializeObject<DiagnosticNode>(json);

			var statusValue = DatabaseFunctions.GetInt32(reader, "Status");
			var status = DiagnosticStatus.None;
			// An integer outside DiagnosticStatus is logged and reported as None instead of being
			// cast.
			if (Enum.IsDefined(typeof(DiagnosticStatus), statusValue))
			{
				status = (DiagnosticStatus)statusValue;
			}
			else
			{
				s_log.ErrorFormat("Unknown diagnostic status value {0}. Using status {1}", statusValue, status);
			}

			// TestId joins class and method with a dot; Duration is stored in milliseconds, e.g.
			// 1500 becomes 1.5 seconds.
			return new ActiveDiagnosticResult
			{
				TestId = $"{className}.{methodName}",
				Priority = diagnosticNode.Priority,
				DisplayName = diagnosticNode.DisplayName,
				DisplayNameInDefaultLocale = diagnosticNode.DisplayNameInDefaultLocale,
				Status = status,
				Resolution = diagnosticNode.Resolution,
				Explanation = diagnosticNode.Explanation,
				EndDate = DatabaseFunctions.GetDateTime(reader, "EndDate", DateTimeKind.Utc),
				Duration = TimeSpan.FromMilliseconds(DatabaseFunctions.GetLong(reader, "Duration")),
				InputData = DatabaseFunctions.GetString(reader, "InputData")
			};
		}

		/// <summary>
		/// Serializes with default Json.NET settings, so the output has no indentation; the list
		/// and detail queries depend on this text matching InputData.
		/// </summary>
		private static string GetSerializedObject(object objectToSerialize)
		{
			using (var stringWriter = new StringWriter())
			{
				using (var jsonWriter = new JsonTextWriter(stringWriter))
				{
					var serializer = new JsonSerializer();
					serializer.Serialize(jsonWriter, objectToSerialize);
				}
				return stringWriter.ToString();
			}
		}
	}
}
