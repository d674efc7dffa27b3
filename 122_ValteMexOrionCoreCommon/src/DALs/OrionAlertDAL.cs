/*
 * Reads and writes alert configurations directly in SQL through SqlHelper: reads query
 * dbo.AlertConfigurationsView and each row becomes an OrionAlertBase via
 * OrionAlertBase.FromReader, while inserts and deletes go to dbo.AlertConfigurations. Every reader
 * is an iterator, so its query runs only when enumeration starts, and the command and reader stay
 * open until enumeration ends or the enumerator is disposed. Delete first clears linked rows in
 * the other alerting tables through DeleteAsociatedAlert, then removes the configuration row. Get
 * by Guid, Update, RevertMigratedAlerts and EnableDisableAlert throw NotSupportedException here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Models.Alerting;

namespace ValteMex.Orion.Core.Common.DALs
{
	internal sealed class OrionAlertDAL : IOrionAlertDAL
	{
		private static readonly Log log = new Log();

		public IEnumerable<OrionAlertBase> Items()
		{
			return GetItemsSince(null);
		}

		public IEnumerable<OrionAlertBase> GetUpdated(DateTime lastEdit)
		{
			return GetItemsSince(lastEdit);
		}

		/// <summary>
		/// Shared by Items (null, so every row) and GetUpdated (only rows edited after the given
		/// time); a row that fails to load is logged rather than ending the whole enumeration.
		/// </summary>
		private static IEnumerable<OrionAlertBase> GetItemsSince(DateTime? lastEdit)
		{
			using (var cmd = SqlHelper.GetTextCommand("SELECT * FROM dbo.AlertConfigurationsView WITH(READCOMMITTED)"))
			{
				if (lastEdit != null)
				{
					// The filter is strictly greater, so a row whose LastEdit equals the passed
					// value is not returned again.
					cmd.CommandText += " WHERE LastEdit > @lastEdit";
					cmd.Parameters.AddWithValue("@lastEdit", lastEdit);
				}

				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					while (reader.Read())
					{
						OrionAlertBase alert = null;
						try
						{
							// If FromReader assigned the out value before throwing, that alert is
							// written to the debug log and still yielded below; if not, the row is
							// skipped.
							OrionAlertBase.FromReader(reader, out alert);
						}
						catch (Exception ex)
						{
							log.ErrorFormat("Can't load alert {0}", ex);
							if (alert != null)
								log.Debug(alert);
						}

						if (alert != null)
						{
							yield return alert;
						}
					}
				}
			}
		}

		/// <summary>
		/// Unlike GetItemsSince, an exception from FromReader here propagates and ends the
		/// enumeration.
		/// </summary>
		public IEnumerable<OrionAlertBase> GetValidItemsOfObjectType(string objectType)
		{
			using (var cmd = SqlHelper.GetTextCommand("SELECT * FROM dbo.AlertConfigurationsView WITH(READCOMMITTED)"))
			{
				if (objectType == null)
				{
					// SQL "= NULL" matches nothing, so a null type needs IS NULL instead of a
					// parameter.
					cmd.CommandText += " WHERE ObjectType IS NULL";
				}
				else
				{
					cmd.CommandText += " WHERE ObjectType=@objectType";
					cmd.Parameters.AddWithValue("@objectType", objectType);
				}

				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				while (reader.Read())
				{
					yield return OrionAlertBase.FromReader(reader);
				}
			}

		}

		public IEnumerable<int> GetAllAlertIds()
		{
			using (var cmd = SqlHelper.GetTextCommand("SELECT AlertID FROM dbo.AlertConfigurationsView WITH(READCOMMITTED)"))
			{
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					while (reader.Read())
					{
						yield return DatabaseFunctions.GetInt32(reader, 0);
					}
				}
			}
		}

		public IEnumerable<int> GetAllEnabledAlertIds()
		{
			// Enabled is compared with 1, so only rows whose flag is set are returned.
			using (var cmd = SqlHelper.GetTextCommand("SELECT AlertID FROM dbo.AlertConfigurationsView WITH(READCOMMITTED) WHERE Enabled = 1"))
			{
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					while (reader.Read())
					{
						yield return DatabaseFunctions.GetInt32(reader, 0);
					}
				}
			}
		}

		public OrionAlertBase Get(Guid alertRefID)
		{
			throw new NotSupportedException();
		}

		public int Create(OrionAlertBase item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
		
			// The column list and the VALUES list are filled from the same dictionary keys in the
			// same order, so each column lines up with its parameter.
			const string sqlQueryTemplate = @"
INSERT INTO AlertConfigurations({0}) 
VALUES  ({1}) 

SELECT @@IDENTITY";
			// Example: keys Name and Enabled give "INSERT INTO
			// AlertConfigurations([Name],[Enabled]) VALUES (@Name,@Enabled)"; the brackets keep
			// reserved words usable as column names.
			Dictionary<string, object> parameters = item.GetProperties();
			using (var cmd = SqlHelper.GetTextCommand(
				string.Format(sqlQueryTemplate,
							  string.Join(",", parameters.Keys.Select(n => string.Format("[{0}]", n))),
							  string.Join(",", parameters.Keys.Select(n => "@" + n)))))
			{
				foreach (var kvp in parameters)
				{
					// A null value is sent as DBNull, because SqlClient treats a parameter whose
					// value is null as not supplied and the statement would fail.
					cmd.Parameters.AddWithValue(kvp.Key, kvp.Value ?? DBNull.Value);
				}

				// @@IDENTITY comes back as a numeric value, so it is converted to int; the new ID
				// is written onto the item as well as returned.
				item.AlertID = Convert.ToInt32(SqlHelper.ExecuteScalar(cmd));
			}
			return (int) item.AlertID;
		}

		public void Update(OrionAlertBase item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			throw new NotSupportedException();
		}

		public void Delete(int alertID)
		{
			// This must run before the configuration row is deleted, because every delete in it
			// joins through AlertConfigurations on AlertRefID and would match nothing once that
			// row is gone.
			DeleteAsociatedAlert(alertID);
			using (var cmd = SqlHelper.GetTextCommand("DELETE FROM dbo.AlertConfigurations WITH(READCOMMITTED) WHERE AlertID=@AlertID"))
			{
				cmd.Parameters.AddWithValue("AlertID", alertID);
				SqlHelper.ExecuteScalar(cmd);
			}
		}

		public void DeleteAsociatedAlert(int alertID)
		{
			try
			{
				// Child rows go first in each pair (action definitions before alert definitions,
				// alert actions before alerts), so dependent rows are removed before the rows they
				// point to.
				const string query = @" 
  -- remove asociated old advanced alert actions if exists
  Delete actionDef from ActionDefinitions actionDef 
	Inner Join AlertConfigurations alertConf ON actionDef.AlertDefID = alertConf.AlertRefID 
  Where alertConf.AlertID = @AlertID;
  -- remove asociated old advanced alert if exists
  Delete alertDef from AlertDefinitions alertDef 
	Inner Join AlertConfigurations alertConf ON alertDef.AlertDefID = alertConf.AlertRefID 
  Where alertConf.AlertID = @AlertID;
  -- remove asociated old basic alert actions if exists
  Delete alertAct from AlertActions alertAct 
	Inner Join Alerts alerts ON alerts.AlertID=alertAct.AlertID 
	Inner Join AlertConfigurations alertConf ON alerts.AlertDefID = alertConf.AlertRefID 
  Where alertConf.AlertID = @AlertID;
  -- remove asociated old basic alerts
  Delete alerts from Alerts alerts 
	Inner Join AlertConfigurations alertConf ON alerts.AlertDefID = alertConf.AlertRefID 
  Where alertConf.AlertID = @AlertID;";

				using (var cmd = SqlHelper.GetTextCommand(query))
				{
					cmd.Parameters.AddWithValue("AlertID", alertID);
					SqlHelper.ExecuteScalar(cmd);
				}
			}
			catch (Exception ex)
			{				
				// Failures are only logged as warnings, so Delete still goes on to remove the
				// configuration row.
				log.Warn(String.Format("Unable to delete assotiated alert for alert with ID = {0} from old table.", alertID), ex);
			}
		}

		public OrionAlertBase Get(int alertID)
		{
			using (var cmd = SqlHelper.GetTextCommand("SELECT * FROM dbo.AlertConfigurationsView WITH(READCOMMITTED) WHERE AlertID=@AlertID"))
			{
				cmd.Parameters.AddWithValue("AlertID", alertID);
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					// A missing ID is reported as KeyNotFoundException rather than null.
					if (!reader.Read())
					{
						throw new KeyNotFoundException(alertID.ToString("d"));
					}

					return OrionAlertBase.FromReader(reader);
				}
			}
		}

		[Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
		public List<OrionAlertBase> GetAlertsByIds(IDictionary<string, object>[] keyColumnsList) 
		{
			throw new Exception("Method GetAlertsByIds was removed, because it was susceptible to SQL injection attacks and was no longer used.");
		}

		public bool Exist(int alertID)
		{
			// The NOLOCK hint means the check does not wait on locks and may see uncommitted rows.
			using (var cmd = SqlHelper.GetTextCommand("SELECT TOP 1 AlertID FROM dbo.AlertConfigurationsView WITH(NOLOCK) WHERE AlertID=@alertId"))
			{
				cmd.Parameters.AddWithValue("alertId", alertID);
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					return reader.Read();
				}
			}
		}

		public void RevertMigratedAlerts(Guid alertRefId, bool enabled)
		{
			throw new NotSupportedException();
		}

		public void EnableDisableAlert(int alertID, bool enable)
		{
			throw new NotSupportedException();
		}
	}
}
