/*
 * Reads and writes alert history: paged active-alert history, lists filtered by nullable alert
 * IDs, trigger counts and the last history ID. The insert takes optional SqlConnection and
 * SqlTransaction arguments and returns int?.
 */
using ValteMex.Orion.Core.Common.Models.Alerts;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Common.DALs;

public interface IAlertHistoryDAL
{
	AlertHistoryPage GetActiveAlertHistory(int alertObjectId, PageableActiveAlertRequest request);

	int? InsertHistoryItem(AlertHistory alertHistory, long alertActiveID, int alertObjectID, SqlConnection conn = null, SqlTransaction transaction = null);

	List<AlertHistory> GetAlertHistory(int? alertId, long? activeAlertId);

	int GetAlertTriggerCount(int? alertId);

	int GetLastHystoryId();
}
