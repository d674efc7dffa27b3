using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
    /// <summary>
    /// Data access layer for centralized settings DAL.
    /// </summary>
    public class CentralizedSettingDAL : ICentralizedSettingDAL
    {
        /// <summary>
        /// Loads the centralized settings stored in the database.
        /// If local settings (overrides) are defined on this orion server, they're used instead.
        /// </summary>
        /// <returns>The loaded centralized settings.</returns>
        /// <remarks>
        /// SettingOverrides (if any) are applied to the loaded settings, overriding default centralized ones. 
        /// </remarks>
        public Dictionary<string, string> LoadFromDB()
        {
            // Zero means no server id, so only the shared Setting rows are read and no overrides
            // are merged in.
            return LoadFromDB(0);
        }

        /// <summary>
        /// Loads the centralized settings stored in the database.
        /// </summary>
        /// <param name="orionServerId">Optional (0 to skip) id of the orion server to load setting overrides for. These are loaded when available. Should be specified only from Log Center.</param>
        /// <returns>The loaded centralized settings.</returns>
        /// <remarks>
        /// SettingOverrides (if any) are applied to the loaded settings, overriding default centralized ones. 
        /// 
        /// Beware that for integration reasons, under most circumstances, the master Orion Web Console
        /// server should not use this method, but <see cref="LoadFromDB()"/> instead.
        /// </remarks>
        public Dictionary<string, string> LoadFromDB(int orionServerId)
        {
            Log.Debug("Loading centralized settings from database...");

            var overrides = new Dictionary<string, string>();

            try
            {
                using (var cmd = SqlHelper.GetTextCommand(string.Empty))
                {
                    // Only a positive id merges overrides; zero or a negative id both fall through
                    // to the plain Setting query.
                    if (orionServerId > 0)
                    {
                        // The full outer join keeps names that exist on only one side, so an
                        // override with no matching Setting row still appears. ISNULL takes the
                        // name from whichever side has it and lets a non-null override value win.
                        cmd.CommandText = @"
SELECT 
    ISNULL(s.Name, so.Name) as Name, 
    ISNULL(so.Value, s.Value) as Value
FROM Setting s
FULL OUTER JOIN (
	SELECT Name, Value 
	FROM SettingOverride 
	WHERE OrionServerID = @orionServerID
) so ON s.Name = so.Name";
                        // The parameter is added only in this branch because only this query text
                        // refers to it.
                        cmd.Parameters.AddWithValue("@orionServerID", orionServerId);
                    }
                    else
                    {
                        cmd.CommandText = @"
SELECT Name, Value FROM Setting";
                    }

                    // ToDictionary throws on a duplicate Name; that exception, like any SQL
                    // failure, is caught below. A NULL Value comes through as a null entry.
                    overrides = SqlHelper.ExecuteDataTable(cmd).AsEnumerable().ToDictionary(row => row.Field<string>("Name"), row => row.Field<string>("Value"));
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so the caller gets an empty dictionary
                // rather than an exception. A failure inside ToDictionary also leaves the
                // dictionary empty, never partial.
                Log.ErrorFormat("SQL query execution problem.", ex);
            }

            Log.DebugFormat("{0} settings loaded.", overrides.Count);
            return overrides;
        }

        /// <summary>
        /// Retrieves the value of a centralized setting synchronously with the database.
        /// </summary>
        /// <param name="settingName">Name of the setting to get.</param>
        /// <param name="orionServerId">
        /// The id of the orion server to look for overriden value for. Setting overrides are snakily used
        /// over master/original default value. Should be specified only from Log Center.
        /// </param>
        /// <returns>
        /// The setting value of setting with the <paramref name="settingName"/>
        /// or null if not found.
        /// </returns>
        public string GetSetting(string settingName, int? orionServerId = null)
        {
            if (settingName == null) throw new ArgumentNullException("settingName");
            Log.VerboseFormat(orionServerId == null ? "Fetching setting '{0}'" : "Fetching setting '{0}' for orion server '{1}'.", settingName, orionServerId);

            using (var cmd = SqlHelper.GetTextCommand(string.Empty))
            {
                cmd.Parameters.AddWithValue("@settingName", settingName);
                // Both parameters are always added; the branch without a server id simply does not
                // reference @orionServerID, so the zero fallback is never compared.
                cmd.Parameters.AddWithValue("@orionServerID", orionServerId ?? 0);

                if (orionServerId != null)
                {
                    // The left join is driven by Setting, so an override whose name has no Setting
                    // row is not returned here, unlike the bulk load. An override value is used
                    // only when it is non-null.
                    cmd.CommandText = @"SELECT TOP 1
    ISNULL(so.Value, s.Value) as Value
FROM Setting s
LEFT JOIN (
	SELECT Name, Value 
	FROM SettingOverride 
	WHERE OrionServerID = @orionServerID
) so ON s.Name = so.Name
WHERE 
   s.Name = @settingName
";
                }
                else
                {
                    cmd.CommandText = @"SELECT TOP 1
    s.Value
FROM Setting s
WHERE 
    s.Name = @settingName
";
                }

                // No row gives null from ExecuteScalar, and a NULL column gives DBNull. The next
                // line turns DBNull into null, while a missing row already arrives as null, so
                // both cases return null.
                object settingValueRaw = SqlHelper.ExecuteScalar(cmd);
                // The cast assumes Value is a character column; any other type would throw
                // InvalidCastException.
                string settingValue = settingValueRaw == DBNull.Value ? null : (string)settingValueRaw;
                Log.VerboseFormat(settingValue == null ? "Fetched null." : "Fetched '{0}'.", settingValue);
                return settingValue;
            }
        }

        /// <summary>
        /// Retrieves the value of an override of a centralized setting synchronously with the database.
        /// </summary>
        /// <param name="settingName">Name of the setting to get.</param>
        /// <param name="orionServerId">
        /// The id of the orion server to look for the value for. Should be specified only from Log Center.
        /// </param>
        /// <returns>
        /// The override setting value of setting with the <paramref name="settingName"/>
        /// and orion server <paramref name="orionServerId"/> or null if not found.
        /// </returns>
        public string GetOverride(string settingName, int orionServerId)
        {
            if (settingName == null) throw new ArgumentNullException("settingName");
            Log.VerboseFormat("Fetching setting override '{0}' for orion server '{1}'.", settingName, orionServerId);

            using (var cmd = SqlHelper.GetTextCommand(string.Empty))
            {
                cmd.Parameters.AddWithValue("@settingName", settingName);
                cmd.Parameters.AddWithValue("@orionServerID", orionServerId);

                // This reads only the override table and never falls back to the shared value.
                cmd.CommandText = @"SELECT TOP 1
	Value 
FROM SettingOverride 
WHERE 
    OrionServerID = @orionServerID
AND Name = @settingName
";
                   
                object settingValueRaw = SqlHelper.ExecuteScalar(cmd);
                string settingValue = settingValueRaw == DBNull.Value ? null : (string)settingValueRaw;
                Log.VerboseFormat(settingValue == null ? "Fetched null." : "Fetched '{0}'.", settingValue);
                return settingValue;
            }
        }

        /// <summary>
        /// Fetches setting overrides of a specified setting for relevant orion servers.
        /// </summary>
        /// <param name="settingName">Name of the setting to get.</param>
        /// <returns>
        /// The mapping of orion server ids (integers) to their override's setting values (strings).
        /// </returns>
        public Dictionary<int, string> GetOverrideValues(string settingName)
        {
            if (settingName == null) throw new ArgumentNullException("settingName");
            Log.VerboseFormat("Fetching setting '{0}' overrides.", settingName);

            var overrides = new Dictionary<int, string>();

            using (var cmd = SqlHelper.GetTextCommand(string.Empty))
            {
                cmd.CommandText = @"SELECT OrionServerID, Value
FROM SettingOverride 
WHERE Name = @settingName
";
                cmd.Parameters.AddWithValue("@settingName", settingName);

                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        int orionServerId = reader.GetInt32(0);
                        string overrideValue = reader.IsDBNull(1) ? null : reader.GetString(1);
                        // Assignment by indexer rather than Add means a repeated server id keeps
                        // the last row read instead of throwing.
                        overrides[orionServerId] = overrideValue;
                        Log.VerboseFormat("Fetched {0}={1}", orionServerId, overrideValue);
                    }
                }

                return overrides;
            }
        }

        /// <summary>
        /// Updates the value of centralized setting in database.
        /// </summary>
        /// <param name="settingName">Name of the setting to update</param>
        /// <param name="settingValue">Value of the setting to be updated. Any previous value gets overwritten. If given <see langword="null"/> value, the setting gets removed (if exists).</param>
        /// <param name="removeAllOverrides">(optional) true to also remove all orion-server-wise overrides for given <paramref name="settingName"/></param>
        /// <returns>True if the setting was updated. False otherwise (doesn't exist or has same value).</returns>
        public bool UpdateSetting(String settingName, String settingValue, bool removeAllOverrides = false)
        {
            if (settingName == null) throw new ArgumentNullException("settingName");
            Log.DebugFormat(settingValue == null ? "Removing setting '{0}' (removeAllOverrides={2})" : "Updating setting '{0}' to value '{1}' (removeAllOverrides={2})", 
                settingName, settingValue, removeAllOverrides);
            
            bool updated = false;

            using (var cmd = SqlHelper.GetTextCommand(string.Empty))
            {
                cmd.Parameters.AddWithValue("@settingName", settingName);
                // A null value is sent as DBNull, because a null parameter value would not be sent
                // at all; the delete branch does not read it.
                cmd.Parameters.AddWithValue("@settingValue", settingValue ?? (object) DBNull.Value);
                
                cmd.CommandText = settingValue == null 
                    ? @"DELETE 
FROM Setting
WHERE
    Name = @settingName
" 
                    : @"MERGE INTO Setting as D
USING 
    (Select @settingName as SettingName, @settingValue as SettingValue) as S
    ON D.Name = S.SettingName 
WHEN MATCHED AND (D.Value collate SQL_Latin1_General_CP1_CS_AS <> S.SettingValue) THEN UPDATE SET Value = S.SettingValue
WHEN NOT MATCHED THEN INSERT (Name, Value) VALUES (S.SettingName, S.SettingValue)
;
";

                // Rows affected is greater than zero for a delete that found the row, an insert,
                // or an actual value change.
                updated = SqlHelper.ExecuteNonQuery(cmd) > 0;

                if (settingValue == null)
                {
                    Log.Debug(updated ? "Setting was removed." : "No changes made due to setting not being found.");
                }
                else
                {
                    Log.Debug(updated ? "Setting was changed." : "No changes made due to setting already having the desired value.");
                }
            }

            // Overrides are removed in a separate command after the main write, with no
            // transaction, so a failure here leaves the main change already applied.
            if (removeAllOverrides)
            {
                using (var cmd = SqlHelper.GetTextCommand(string.Empty))
                {
                    cmd.Parameters.AddWithValue("@settingName", settingName);

                    cmd.CommandText = @"DELETE 
FROM SettingOverride
WHERE
    Name = @settingName
";
                    // The result is true if either step changed something. For example, an
                    // unchanged value plus one removed override still returns true.
                    updated = SqlHelper.ExecuteNonQuery(cmd) > 0 || updated;
                    // Because updated already includes the main step, this message can say
                    // overrides were removed when only the main setting changed.
                    Log.Debug(updated ? "All overrides were removed." : "No overrides found to remove.");
                }
            }


            return updated;
        }

        /// <summary>
        /// Updates/creates an override of the centralized setting in database.
        /// </summary>
        /// <param name="settingName">Name of the setting to update</param>
        /// <param name="settingValue">
        /// Value of the setting to be updated. Any previous value gets overwritten. 
        /// If given <see langword="null"/> value, the override setting gets removed (if exists).
        /// </param>
        /// <param name="orionServerId">The id of the orion server to update the override for.</param>
        /// <returns>True if the setting was updated. False otherwise (already has same value).</returns>
        public bool UpdateOverride(String settingName, String settingValue, int orionServerId)
        {
            if (settingName == null) throw new ArgumentNullException("settingName");
            Log.DebugFormat(settingValue == null ? "Removing override setting '{0}' for orion server '{2}'." :
                                                   "Updating setting '{0}' to value '{1}' for orion server '{2}'.", settingName, settingValue, orionServerId);

            bool updated = false;

            using (var cmd = SqlHelper.GetTextCommand(string.Empty))
            {
                cmd.Parameters.AddWithValue("@settingName", settingName);
                cmd.Parameters.AddWithValue("@settingValue", settingValue ?? (object)DBNull.Value);
                // SQL Server parameter names are matched case-insensitively, so @orionServerID in
                // the delete text binds to this parameter.
                cmd.Parameters.AddWithValue("@orionServerId", orionServerId);

                cmd.CommandText = settingValue == null 
                    ? @"DELETE 
FROM SettingOverride
WHERE
    OrionServerID = @orionServerID
AND Name = @settingName
" 
                    : @"MERGE INTO SettingOverride as D
USING
    (Select @settingName as SettingName, @settingValue as SettingValue, @orionServerId as OrionServerId) as S
    ON D.Name = S.SettingName AND D.OrionServerID = S.OrionServerId
WHEN MATCHED AND (D.Value collate SQL_Latin1_General_CP1_CS_AS <> S.SettingValue) THEN UPDATE SET Value = S.SettingValue
WHEN NOT MATCHED THEN INSERT (Name, Value, OrionServerID) VALUES (S.SettingName, S.SettingValue, S.OrionServerId)
;
";

                updated = SqlHelper.ExecuteNonQuery(cmd) > 0;

                if (settingValue == null)
                {
                    Log.Debug(updated ? "Setting override was removed." : 
                        "No changes made due to override setting not being found.");
                }
                else
                {
                    Log.Debug(updated ? "Setting override was changed." : "No changes made due to setting override already having the desired value.");
                }
            }

            return updated;
        }

        private static readonly Log Log = new Log();
    }
}
