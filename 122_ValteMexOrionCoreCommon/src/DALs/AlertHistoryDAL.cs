/*
 * Reads alert history through information-service (SWIS) queries that join Orion.AlertHistory to
 * Orion.AlertObjects, and writes new history rows with direct SQL against the AlertHistory table.
 * Every read opens a proxy from the injected creator, runs its queries, disposes the proxy and
 * maps each row into an AlertHistory with the same null defaults, turning stored UTC timestamps
 * into local time. The paged read returns rows together with the total row count and a count of
 * type-0 events in the same time window. Inserts build their column and value lists to match only
 * the fields that are present.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Models.Alerts;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.Core.Common.DALs
{
	public class AlertHistoryDAL : IAlertHistoryDAL
	{
		/// <summary>
		/// Makes a new proxy for each read; the proxies are disposed inside each method, while the
		/// creator itself is kept for the life of this object.
		/// </summary>
		readonly IInformationServiceProxyCreator _swisProxyCreator;

		/// <summary>
		/// Returns every history row of one alert definition that belongs to one active-alert
		/// instance; GetAlertHistory uses it when an active-alert ID is given.
		/// </summary>
		const string query = @"SELECT AH.AlertHistoryID, AH.EventType, AH.Message, AH.TimeStamp, AH.AccountID, AH.ActionID FROM
Orion.AlertHistory AH 
INNER JOIN Orion.AlertObjects AO ON AH.AlertObjectID = AO.AlertObjectID
WHERE AO.AlertID = @alertId AND AH.AlertActiveID = @activeAlertId";
		/// <summary>
		/// Returns at most one history row for the alert definition, with no active-alert filter;
		/// GetAlertHistory uses it when the active-alert ID is null or 0.
		/// </summary>
		const string top1 = @"SELECT TOP 1 AH.AlertHistoryID, AH.EventType, AH.Message, AH.TimeStamp, AH.AccountID, AH.ActionID FROM
Orion.AlertHistory AH 
INNER JOIN Orion.AlertObjects AO ON AH.AlertObjectID = AO.AlertObjectID
WHERE AO.AlertID = @alertId";

		/// <summary>
		/// Lets through only word characters, whitespace, square brackets, commas and periods,
		/// because the order clause is pasted into the query text rather than bound as a parameter.
		/// </summary>
		static readonly Regex SafeOrderByClause = new Regex(@"^[\w\s\[\],.]+$", RegexOptions.Compiled);

		public AlertHistoryDAL(IInformationServiceProxyCreator swisProxyCreator)
		{
			if (swisProxyCreator == null)
				throw new ArgumentNullException("swisProxyCreator");

			_swisProxyCreator = swisProxyCreator;
		}

		/// <summary>
		/// Uses the creator from the shared SWIS connection pool.
		/// </summary>
		public AlertHistoryDAL()
			: this(SwisConnectionProxyPool.GetCreator())
		{
		}

		public AlertHistoryPage GetActiveAlertHistory(int alertObjectId, PageableActiveAlertRequest request)
		{
			// An empty clause, or one holding any other character (for example a quote or a
			// parenthesis), is replaced by newest-first ordering, and the request object itself is
			// changed.
			if (string.IsNullOrWhiteSpace(request.OrderByClause) || !SafeOrderByClause.IsMatch(request.OrderByClause))
			{
				request.OrderByClause = "[TimeStamp] DESC";
			}

			var selectClause = @"SELECT DISTINCT AH.AlertHistoryID, AH.EventType, AH.Message, AH.TimeStamp, AH.AccountID, AH.ActionID";
			var fromAndWhereClause = @" FROM Orion.AlertHistory AH 
		                                INNER JOIN Orion.AlertObjects AO ON AH.AlertObjectID = AO.AlertObjectID
		                                WHERE AO.AlertObjectID = @alertObjectId AND [TimeStamp] > @startTime
                                        AND [TimeStamp] < @endTime";

			// WITH ROWS takes a 1-based inclusive range, so the @pageSize parameter carries the
			// last row number and not the page size; WITH TotalRows asks SWIS for the unpaged row
			// count, which is read back at the TotalRows check.
			var pagingSortingClause = string.Format(@" ORDER BY {0} WITH ROWS @startRow TO @pageSize WITH TotalRows", request.OrderByClause);

			// Both queries share this dictionary, so the count query gets the same alert object
			// and time window; both time bounds are exclusive.
			var parameters = new Dictionary<string, object>()
				{
					{"alertObjectId", alertObjectId},
					{"startRow", request.StartRow},
					{"pageSize", request.StartRow + request.PageSize - 1},
					{"triggeredType", 0},
					{"startTime", request.StartTime },
					{"endTime" , request.EndTime }
				};
			string getHistoryQuery = selectClause + fromAndWhereClause + pagingSortingClause;

			// Counts every type-0 event in the window, not only those on the current page.
			string getActiveAlertCountData = @"SELECT Count(AH.AlertHistoryID) as TriggeredCount
		     FROM Orion.AlertHistory AH
		                                INNER JOIN Orion.AlertObjects AO ON AH.AlertObjectID = AO.AlertObjectID
		                                WHERE AO.AlertObjectID = @alertObjectId AND [TimeStamp] > @startTime
                                        AND [TimeStamp] < @endTime and AH.EventType = 0";

			DataTable rawHistory;
			DataTable rawTriggeredCount;
			using (var proxy = _swisProxyCreator.Create())
			{
				rawHistory = proxy.Query(getHistoryQuery, parameters);
				rawTriggeredCount = proxy.Query(getActiveAlertCountData, parameters);
			}

			var result = new List<AlertHistory>();
			foreach (DataRow row in rawHistory.Rows)
			{
				var alertHistory = new AlertHistory();
				// Missing values fall back to 0, empty strings or DateTime.MinValue, and ActionID
				// keeps whatever the AlertHistory constructor set.
				alertHistory.Id = row["AlertHistoryID"] != DBNull.Value ? Convert.ToInt32(row["AlertHistoryID"]) : 0;
				alertHistory.EventType = row["EventType"] != DBNull.Value ? (EventType)Convert.ToInt32(row["EventType"]) : 0;
				alertHistory.Message = row["Message"] != DBNull.Value ? Convert.ToString(row["Message"]) : string.Empty;
				// The stored value is marked as UTC before ToLocalTime, so the server's local
				// offset is applied exactly once.
				alertHistory.TimeStamp = row["TimeStamp"] != DBNull.Value ? DateTime.SpecifyKind(Convert.ToDateTime(row["TimeStamp"]), DateTimeKind.Utc).ToLocalTime() : DateTime.MinValue;
				alertHistory.AccountID = row["AccountID"] != DBNull.Value ? Convert.ToString(row["AccountID"]) : string.Empty;
				alertHistory.ActionID = row["ActionID"] != DBNull.Value ? Convert.ToInt32(row["ActionID"]) : alertHistory.ActionID;

				result.Add(alertHistory);
			}

			var alertHistoryPage = new AlertHistoryPage();

			// If SWIS gave no TotalRows, TotalRow keeps its default.
			if (rawHistory.ExtendedProperties.ContainsKey("TotalRows"))
			{
				alertHistoryPage.TotalRow = Convert.ToInt32(rawHistory.ExtendedProperties["TotalRows"]);
			}

			alertHistoryPage.AlertHistory = result;

			// TriggerCount is set only when the count query returns exactly one row; otherwise it
			// keeps its default.
			if (rawTriggeredCount.Rows.Count == 1)
			{
				alertHistoryPage.TriggerCount = Convert.ToInt32(rawTriggeredCount.Rows[0]["TriggeredCount"]);
			}

			return alertHistoryPage;
		}



		/// <summary>
		/// Returns the new AlertHistoryID read from the OUTPUT clause, or null when the scalar is
		/// null or DBNull; conn and transaction go straight to SqlHelper.ExecuteScalar.
		/// </summary>
		public int? InsertHistoryItem(AlertHistory alertHistory, long alertActiveID, int alertObjectID, SqlConnection conn = null, SqlTransaction transaction = null)
		{
			int? result = null;

			var columns = "EventType, TimeStamp, AlertActiveID, AlertObjectID";
			var values = "@eventType, @timeStamp, @alertActiveID, @alertObjectID";
			var query = "INSERT INTO [AlertHistory] ({0}) OUTPUT inserted.AlertHistoryID VALUES({1})";

			// This step replaces both lists outright, so it has to run before the Message and
			// ActionID appends; an empty AccountID leaves the column out.
			if (!string.IsNullOrEmpty(alertHistory.AccountID))
			{
				columns = "EventType, TimeStamp, AccountID, AlertActiveID, AlertObjectID";
				values = "@eventType, @timeStamp, @accountID, @alertActiveID, @alertObjectID";
			}

			// Only null leaves Message out, so an empty string is still written.
			if (alertHistory.Message != null)
			{
				columns += ", Message";
				values += ", @message";
			}

			// ActionID is written only for action outcomes; for other event types the column is
			// left out.
			if (alertHistory.EventType == EventType.ActionSucceeded || alertHistory.EventType == EventType.ActionFailed)
			{
				columns += ", ActionID";
				values += ", @actionID";
			}

			using (SqlCommand cmd = SqlHelper.GetTextCommand(string.Format(query, columns, values)))
			{
				// Parameters are added under the same three conditions as the columns above, so
				// the two must be changed together or the statement gets an unbound name or an
				// extra parameter.
				cmd.Parameters.AddWithValue("@eventType", (int)alertHistory.EventType);
				if (alertHistory.Message != null)
				{
					cmd.Parameters.AddWithValue("@message", alertHistory.Message);
				}
				cmd.Parameters.AddWithValue("@timeStamp", alertHistory.TimeStamp);
				if (!string.IsNullOrEmpty(alertHistory.AccountID))
				{
					cmd.Parameters.AddWithValue("@accountID", alertHistory.AccountID);
				}
				if (alertHistory.EventType == EventType.ActionSucceeded || alertHistory.EventType == EventType.ActionFailed)
				{
					cmd.Parameters.AddWithValue("@actionID", alertHistory.ActionID);
				}
				cmd.Parameters.AddWithValue("@alertActiveID", alertActiveID);
				cmd.Parameters.AddWithValue("@alertObjectID", alertObjectID);

				object obj = SqlHelper.ExecuteScalar(cmd, conn, transaction);
				if (obj != null && obj != DBNull.Value)
				{
                    result = Convert.ToInt32(obj);
				}
			}

			return result;
		}

		public int GetAlertTriggerCount(int? alertId)
		{
			// Null and 0 both mean no alert, and return 0 without running a query.
			if (alertId == null || alertId == 0)
				return 0;

			const string triggeredCountQuery = @"SELECT COUNT(AH.AlertHistoryID) AS TriggerCount FROM
Orion.AlertHistory AH 
INNER JOIN Orion.AlertObjects AO ON AH.AlertObjectID = AO.AlertObjectID
WHERE AO.AlertID = @alertDefId AND AH.EventType = @triggeredType";

			var parameters = new Dictionary<string, object>()
				{
					{"alertDefId", alertId},
					{"triggeredType", 0}
				};

			int triggerCount = 0;

			using (var proxy = _swisProxyCreator.Create())
			{
				var rawData = proxy.Query(triggeredCountQuery, parameters);

				// A null table or no rows gives 0.
				if (rawData != null && rawData.Rows.Count > 0)
				{
					triggerCount = Convert.ToInt32(rawData.Rows[0]["TriggerCount"]);
				}
			}

			return triggerCount;
		}

		public List<AlertHistory> GetAlertHistory(int? alertId, long? activeAlertId)
		{
			// Null or 0 returns null rather than an empty list, so callers must check for null.
			if (alertId == null || alertId == 0)
				return null;

			var parameters = new Dictionary<string, object>()
				{
					{"alertId", alertId }
				};

			var executeQuery = query;

			// Without an active-alert ID the parameter is not added, because top1 has no
			// @activeAlertId placeholder.
			if (activeAlertId == null || activeAlertId == 0)
			{
				executeQuery = top1;
			}
			else
			{
				parameters.Add("activeAlertId", activeAlertId);
			}

			var result = new List<AlertHistory>();

			using (var proxy = _swisProxyCreator.Create())
			{
				var rawData = proxy.Query(executeQuery, parameters);

				foreach (DataRow row in rawData.Rows)
				{
					var alertHistory = new AlertHistory();
					alertHistory.Id = row["AlertHistoryID"] != DBNull.Value ? Convert.ToInt32(row["AlertHistoryID"]) : 0;
					alertHistory.EventType = row["EventType"] != DBNull.Value ? (EventType)Convert.ToInt32(row["EventType"]) : 0;
					alertHistory.Message = row["Message"] != DBNull.Value ? Convert.ToString(row["Message"]) : string.Empty;
					alertHistory.TimeStamp = row["TimeStamp"] != DBNull.Value ? DateTime.SpecifyKind(Convert.ToDateTime(row["TimeStamp"]), DateTimeKind.Utc).ToLocalTime() : DateTime.MinValue;
					alertHistory.AccountID = row["AccountID"] != DBNull.Value ? Convert.ToString(row["AccountID"]) : string.Empty;
					alertHistory.ActionID = row["ActionID"] != DBNull.Value ? Convert.ToInt32(row["ActionID"]) : alertHistory.ActionID;

					result.Add(alertHistory);
				}
			}

			return result;
		}

		/// <summary>
		/// Reads the highest AlertHistoryId through SqlHelper's default connection, and returns 0
		/// when the table is empty or the value is DBNull.
		/// </summary>
		public int GetLastHystoryId()
		{
			const string command = "SELECT TOP 1 AlertHistoryId FROM AlertHistory ORDER BY AlertHistoryId DESC";
			using (SqlCommand cmd = SqlHelper.GetTextCommand(command))
			{
				object obj = SqlHelper.ExecuteScalar(cmd);
				if (obj != null && obj != DBNull.Value)
				{
					return Convert.ToInt32(obj);
				}
			}
			return 0;
		}
	}

}
