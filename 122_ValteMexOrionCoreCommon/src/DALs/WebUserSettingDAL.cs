/*
 * Stores per-account web settings keyed by account, setting name and InstanceSiteId. Set and the
 * Remove overloads act on the given account plus every account whose GroupInfo equals it and whose
 * AccountType is 4, while LoadAll reads only the given account's own rows. All SQL runs through an
 * ISqlHelper, which the parameterless constructor creates as a SqlHelperAdapter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Core.Common.DALs
{
	public class WebUserSettingDAL : IWebUserSettingsDAL
	{
		private readonly ISqlHelper _sqlHelper;

		public WebUserSettingDAL() : this(new SqlHelperAdapter())
		{ }

		public WebUserSettingDAL(ISqlHelper sqlHelper)
		{
			if (sqlHelper == null)
				throw new ArgumentNullException("sqlHelper");

			_sqlHelper = sqlHelper;
		}

		#region IWebUserSettingsDAL Members

		public Dictionary<String, String> LoadAll(String accountId, int instanceSiteId)
		{
			// Keys compare case-insensitively, so two stored names that differ only in case make
			// Add throw ArgumentException.
			var retval = new Dictionary<String, String>(StringComparer.OrdinalIgnoreCase);

			using (SqlCommand asCommand = _sqlHelper.GetTextCommand("SELECT SettingName, SettingValue FROM WebUserSettings WHERE AccountID=@account AND InstanceSiteId = @instanceSiteId "))
			{
				asCommand.Parameters.AddWithValue("@account", accountId);
				asCommand.Parameters.AddWithValue("@instanceSiteId", instanceSiteId);
				using (IDataReader reader = _sqlHelper.ExecuteReader(asCommand))
				{
					while (reader.Read())
					{
						String sName = DatabaseFunctions.GetString(reader, 0);
						// Rows with a null or empty name are skipped. An account with no rows
						// yields an empty dictionary.
						if (!String.IsNullOrEmpty(sName))
						{
							String sValue = DatabaseFunctions.GetString(reader, 1);
							retval.Add(sName, sValue);
						}
					}
				}
			}

			return retval;
		}

		/// <summary>
		/// Deletes across every instance site, unlike the two overloads below, which limit the
		/// delete to one InstanceSiteId.
		/// </summary>
		public void Remove(String accountId)
		{
			const string commandText =
				"DELETE FROM WebUserSettings " +
				"WHERE AccountID=@account " +
				"OR AccountID IN (SELECT AccountID FROM Accounts WHERE GroupInfo=@account AND AccountType = 4)";

			using (SqlCommand asCommand = _sqlHelper.GetTextCommand(commandText))
			{
				asCommand.Parameters.AddWithValue("@account", accountId);
				_sqlHelper.ExecuteNonQuery(asCommand);
			}
		}

		public void Remove(string accountId, int instanceSiteId)
		{
			const string commandText =
				"DELETE FROM WebUserSettings " +
				"WHERE (AccountID=@account " +
				"OR AccountID IN (SELECT AccountID FROM Accounts WHERE GroupInfo=@account AND AccountType = 4)) " +
				"AND InstanceSiteId=@instanceSiteId";

			using (SqlCommand asCommand = _sqlHelper.GetTextCommand(commandText))
			{
				asCommand.Parameters.AddWithValue("@account", accountId);
				asCommand.Parameters.AddWithValue("@instanceSiteId", instanceSiteId);
				_sqlHelper.ExecuteNonQuery(asCommand);
			}
		}

		public void Remove(String accountId, String settingName, int instanceSiteId)
		{
			const string commandText =
				"DELETE FROM WebUserSettings " +
				"WHERE (AccountID=@account " +
				"OR AccountID IN (SELECT AccountID FROM Accounts WHERE GroupInfo=@account AND AccountType = 4)) " +
				"AND SettingName=@setting AND InstanceSiteId=@instanceSiteId";

			using (SqlCommand asCommand = _sqlHelper.GetTextCommand(commandText))
			{
				asCommand.Parameters.AddWithValue("@account", accountId);
				asCommand.Parameters.AddWithValue("@setting", settingName);
				asCommand.Parameters.AddWithValue("@instanceSiteId", instanceSiteId);
				_sqlHelper.ExecuteNonQuery(asCommand);
			}
		}

		public void Set(String accountId, String settingName, String settingValue, int instanceSiteId)
		{
			// The MERGE source holds one row per linked group account plus one for the account
			// itself. UNION removes duplicates, so the account appears once even if it also meets
			// the group condition. Rows that match on account, name and site get the new value,
			// and missing ones are inserted. For example, an account with two linked accounts
			// writes three rows.
			const string commandText = @"
	MERGE WebUserSettings AS target
	USING (SELECT AccountID, @setting, @value, @InstanceSiteId FROM Accounts WHERE (GroupInfo=@account AND AccountType = 4) UNION SELECT @account, @setting, @value, @InstanceSiteId) AS Source(AccountID,SettingName,SettingValue,InstanceSiteId)
	ON (target.AccountID=Source.AccountID AND target.SettingName=Source.SettingName AND target.InstanceSiteId=Source.InstanceSiteId)
	WHEN MATCHED THEN 
    UPDATE SET SettingValue=Source.SettingValue 
	WHEN NOT MATCHED THEN
    INSERT (AccountID, SettingName, SettingValue, InstanceSiteId) VALUES (Source.AccountID, Source.SettingName, Source.SettingValue, Source.InstanceSiteId);";

			using (SqlCommand asCommand = _sqlHelper.GetTextCommand(commandText))
			{
				asCommand.Parameters.AddWithValue("@account", accountId);
				asCommand.Parameters.AddWithValue("@setting", settingName);
				// A null value is stored as an empty string.
				asCommand.Parameters.AddWithValue("@value", settingValue ?? String.Empty);
				asCommand.Parameters.AddWithValue("@InstanceSiteId", instanceSiteId);
				_sqlHelper.ExecuteNonQuery(asCommand);
			}
		}

		#endregion
	}
}
