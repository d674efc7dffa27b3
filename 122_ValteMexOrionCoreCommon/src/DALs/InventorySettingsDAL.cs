/*
 * Reads, updates, deletes and lists rows of the InventorySettings table, each keyed by an
 * ObjectSettingID and a SettingName. Every statement is parameterized and run through SqlHelper,
 * which executes it and returns either a reader or an affected-row count. The single-setting
 * methods work on one (ObjectSettingID, SettingName) pair. GetAllSettings collects the
 * inventory-flag settings for the active nodes of an engine and of the engines it masters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Core.Common.DALs
{
    public class InventorySettingsDAL
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Returns the SettingValue of the matching row, or an empty string when no row matches; if
        /// several rows match, the loop leaves the value of the last row read.
        /// </summary>
        public static string GetInventorySettings(int objectSettingId, string settingName)
        {
            string settingValue = string.Empty;

            using (var cmd = new SqlCommand("Select * FROM InventorySettings where ObjectSettingID=@ID AND SettingName=@SettingName"))
            {
                cmd.Parameters.AddWithValue("@ID", objectSettingId);
                cmd.Parameters.AddWithValue("@SettingName", settingName);
                using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
                {
                    while (reader.Read())
                    {
                        DatabaseFunctions.GetString(reader, "SettingName");
                        settingValue = DatabaseFunctions.GetString(reader, "SettingValue");
                    }
                }
            }
            return settingValue;
        }

        public static void DeleteSpecificSettings(int objectSettingId, string settingName)
        {
            using (var cmd = new SqlCommand("DELETE FROM InventorySettings where SettingName=@SettingName and ObjectSettingID=@id"))
            {
                cmd.Parameters.AddWithValue("@SettingName", settingName);
                cmd.Parameters.AddWithValue("@id", objectSettingId);
                SqlHelper.ExecuteNonQuery(cmd);
            }
        }

		/// <summary>
		/// Only changes an existing row: when nothing matches, the update affects zero rows and the
		/// method logs an error, and no row is inserted.
		/// </summary>
		public static void UpdateSettingValue(int objectSettingId, string settingName, Object settingValue)
		{
			using (var cmd = SqlHelper.GetTextCommand("UPDATE InventorySettings Set SettingValue = @SettingValue Where ObjectSettingID=@ID AND SettingName = @SettingName"))
			{
				cmd.Parameters.AddWithValue("@ID", objectSettingId);
				cmd.Parameters.AddWithValue("@SettingName", settingName);
				cmd.Parameters.AddWithValue("@SettingValue", settingValue);
				var ret = SqlHelper.ExecuteNonQuery(cmd);
				if (ret == 0)
				{
					log.ErrorFormat("0 records affected inserting {0} InventorySetting with {1} value", settingName, settingValue);
				}
			}
		}

		/// <summary>
		/// Each tuple holds, in order, NodeID, SettingValue, ObjectSettingID, SettingName, ObjectId
		/// and ObjectType; the fourth item is the setting name, even though the local variable that
		/// reads it is called type.
		/// </summary>
		public static List<Tuple<int, string, int, string, int, string>> GetAllSettings(int engineId)
		{
			// Includes only nodes with Status 1 that belong to the given engine or to an engine
			// whose MasterEngineID is that engine, and only their rows for the two pluggable
			// inventory-flag setting names; rows come back in ascending StatCollection order.
			var swql = @"
            SELECT n.NodeID, s.SettingValue, s.ObjectSettingID, s.SettingName, s.ObjectId, s.ObjectType FROM Nodes n
                JOIN InventorySettings s ON n.NodeID = s.NodeID AND (s.SettingName = @settingName1 OR s.SettingName = @settingName2)
            WHERE (n.EngineID = @engineID OR n.EngineID IN (SELECT EngineID FROM Engines WHERE MasterEngineID=@engineID)) AND n.Status = 1
            ORDER BY n.StatCollection ASC";

			var list = new List<Tuple<int, string, int, string, int, string>>();
			using (var cmd = SqlHelper.GetTextCommand(swql))
			{
				cmd.Parameters.AddWithValue("@engineID", engineId);
				cmd.Parameters.AddWithValue("@settingName1", CoreConstants.NeedsInventoryFlagPluggable);
				cmd.Parameters.AddWithValue("@settingName2", CoreConstants.NeedsInventoryFlagPluggableV2);
				using (IDataReader reader = SqlHelper.ExecuteReader(cmd))
				{
					while (reader.Read())
					{
						// Columns are read by ordinal, so the SELECT list order above must stay in
						// step with these reads.
						var nodeID = reader.GetInt32(0);
						var value = reader.GetString(1);
						var settingId = reader.GetInt32(2);
						var type = reader.GetString(3);
						var objectId = reader.GetInt32(4);
						var objectType = reader.GetString(5);
						list.Add(new Tuple<int, string, int, string, int, string>(nodeID, value, settingId, type, objectId, objectType));
					}
				}
			}
			return list;
		}
	}
}
