/*
 * Reads and writes rows of the Settings table, keyed by SettingID, through SqlHelper commands. The
 * typed getters choose a column and fall back to the caller's default when no row matches. Get
 * returns text and Set writes a double.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common
{
	public class SettingsDAL
	{
		private static readonly Log log = new Log();

		private static class Columns
		{
			public const string CurrentValue = "CurrentValue";
			public const string DefaultValue = "DefaultValue";
			public const string Description = "Description";
		}

		/// <summary>
		/// The column name is formatted into the SQL text, so it must be one of the Columns
		/// constants; the setting ID is passed as a parameter.
		/// </summary>
		private static object GetValue(string column, string configuration)
		{
			var sql = string.Format("SELECT {0} FROM Settings WHERE SettingID=@SettingID", column);

			using (var cmd = SqlHelper.GetTextCommand(sql))
			{
				cmd.Parameters.AddWithValue("@SettingID", configuration);
				return SqlHelper.ExecuteScalar(cmd);
			}
		}

		public static int GetCurrentInt(string configuration, int defaultValue)
		{
			var value = GetValue(Columns.CurrentValue, configuration);

			// A null result means no row matched; the value is then converted with Convert, so the
			// stored text must parse, for example "30" becomes 30.
			if (value != null)
			{
				return Convert.ToInt32(value);
			}

			return defaultValue;
		}

		public static string GetCurrentString(string configuration, string defaultValue)
		{
			var value = GetValue(Columns.Description, configuration);

			if (value != null)
			{
				return value.ToString();
			}

			return defaultValue;
		}

		public static T GetCurrent<T>(string configuration, T defaultValue) where T : struct, IConvertible
		{
			var value = GetValue(Columns.CurrentValue, configuration);

			if (value != null)
			{
				// Convert.ChangeType converts the stored value to T through IConvertible.
				return (T)Convert.ChangeType(value, typeof(T));
			}

			return defaultValue;
		}

		public static int GetDefaultInt(string configuration, int defaultValue)
		{
			var value = GetValue(Columns.DefaultValue, configuration);

			if (value != null)
			{
				return Convert.ToInt32(value);
			}

			return defaultValue;
		}

		public static T GetDefault<T>(string configuration, T defaultValue) where T : struct, IConvertible
		{
			var value = GetValue(Columns.DefaultValue, configuration);

			if (value != null)
			{
				return (T)Convert.ChangeType(value, typeof(T));
			}

			return defaultValue;
		}

		static public string Get(string settingName)
		{
			return Get(settingName, null);
		}

		static public string Get(string settingName, SqlConnection conn)
		{
			// LIKE makes '%' and '_' in settingName act as wildcards, and ExecuteScalar returns
			// the first column of the first matching row.
			const string text = "SELECT CurrentValue FROM Settings WHERE SettingID LIKE @SettingID";
			using (SqlCommand cmd = SqlHelper.GetTextCommand(text))
			{
				// A null name is sent as DBNull; LIKE NULL matches no row, so the result is an
				// empty string.
				cmd.Parameters.AddWithValue("@SettingID", (object)settingName ?? DBNull.Value);
				object ret = SqlHelper.ExecuteScalar(cmd, conn);
				if (ret == DBNull.Value || ret == null)
				{
					return String.Empty;
				}
				else
				{
					return ret.ToString();
				}
			}
		}

		static public void Set(string settingName, double value)
		{
			const string text = "UPDATE Settings SET CurrentValue=@Value WHERE RTRIM(SettingID) LIKE @SettingID";
			using (SqlCommand cmd = SqlHelper.GetTextCommand(text))
			{
				cmd.Parameters.AddWithValue("@Value", value);
				cmd.Parameters.AddWithValue("@SettingID", settingName);

				int rowsModified = SqlHelper.ExecuteNonQuery(cmd);
				// The setting is matched with RTRIM and LIKE; any count other than one, such as 0
				// for an unknown name or 2 for a pattern that matches two rows, is logged as an
				// error and does not throw.
				if (rowsModified != 1)
				{
					log.ErrorFormat("Failure updating Setting \"{0}\"; rows updated: {1}.", settingName, rowsModified);
				}
			}
		}
	}
}
