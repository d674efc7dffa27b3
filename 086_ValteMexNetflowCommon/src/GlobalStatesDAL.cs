/*
 * Reads and writes single values in the NetFlowGlobalStates table by KeyName, with no caching:
 * each property access runs its own SQL command through SqlHelper. Values are stored as the
 * ToString text of the object and converted back with Convert.ChangeType to the requested type.
 * The typed properties fix the key and fall back to default(T) when no row exists.
 */
using ValteMex.Data.SQL;
using System;
using System.Data.SqlClient;
using ValteMex.Orion.Common;

namespace ValteMex.Netflow.Common
{
	public class GlobalStatesDAL : IGlobalStates
	{
		private T GetData<T>(string keyName)
		{
			return GetData(keyName, default(T));
		}

		/// <summary>
		/// A missing row, where ExecuteScalar returns null, gives defaultValue; otherwise
		/// Convert.ChangeType converts the text, so "True" becomes true for bool and text it cannot
		/// convert throws.
		/// </summary>
		public T GetData<T>(string keyName, T defaultValue)
		{
			using (var cmd = SqlHelper.GetTextCommand("SELECT [Value] FROM [dbo].[NetFlowGlobalStates] WHERE [KeyName]=@KeyName"))
			{
				cmd.Parameters.AddWithValue("@KeyName", keyName);
				var res = SqlHelper.ExecuteScalar(cmd);

				if (res == null)
				{
					return defaultValue;
				}

				return (T)Convert.ChangeType(res, typeof(T));
			}
		}

		public void SetData<T>(string keyName, T value)
		{
			SetData(keyName, value, null);
		}

		/// <summary>
		/// Updates the row when the key exists and inserts it otherwise. With a transaction the
		/// command runs on that transaction's connection; without one, both arguments are null.
		/// data must not be null, since ToString is called on it.
		/// </summary>
		public void SetData<T>(string keyName, T data, SqlTransaction transaction)
		{
			using (var cmd = SqlHelper.GetTextCommand(
@"IF EXISTS (SELECT 1 FROM [dbo].[NetFlowGlobalStates] WHERE [KeyName] = @KeyName)
    UPDATE [dbo].[NetFlowGlobalStates] SET [Value] = @Value WHERE [KeyName] = @KeyName
ELSE
    INSERT INTO [dbo].[NetFlowGlobalStates]([KeyName],[Value]) VALUES (@KeyName, @Value)")
				)
			{
				cmd.Parameters.AddWithValue("@KeyName", keyName);
				cmd.Parameters.AddWithValue("@Value", data.ToString());

				var transactionConnection = transaction?.Connection;

				SqlHelper.ExecuteNonQuery(cmd, transactionConnection, transaction);
			}
		}

		public string LastResetUnknownTrafficNotificationsId
		{
			get { return GetData<string>("LastResetUnknownTrafficNotificationsId"); }
			set { SetData("LastResetUnknownTrafficNotificationsId", value); }
		}

		public string LastResetIPGroupSegmentMappingId
		{
			get { return GetData<string>("LastResetIPGroupSegmentMappingId"); }
			set { SetData("LastResetIPGroupSegmentMappingId", value); }
		}

		/// <summary>
		/// Stored as "True" or "False" and read back through Convert.ChangeType; false when no row
		/// exists.
		/// </summary>
		public bool IPGroupsModified 
		{
			get { return GetData<bool>("IPGroupsModified"); }
			set { SetData("IPGroupsModified", value); }
		}

		public bool IPGroupsRecalculating
		{
			get { return GetData<bool>("IPGroupsRecalculating"); }
			set { SetData("IPGroupsRecalculating", value); }
		}

		public bool IPGroupsPivotNeedsRecalculation
		{
			get { return GetData<bool>("IPGroupsPivotNeedsRecalculation"); }
			set { SetData("IPGroupsPivotNeedsRecalculation", value); }
		}

		public bool NetFlowAppsChanged
		{
			get { return GetData<bool>("NetFlowAppsChanged"); }
			set { SetData("NetFlowAppsChanged", value); }
		}


	}
}
