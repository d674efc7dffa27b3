/*
 * Reads and writes rows of the Settings table. Reads go through an in-memory copy of the whole
 * table, which LoadSettings fills and which is reloaded once
 * SettingsDALSettings.SettingsDALCacheDuration has passed. Each setting maps to a dictionary keyed
 * by column name, which GetValue and the typed getters consult. Set writes straight to the
 * database and then expires the copy, while the Get overload that takes a connection always
 * queries directly. The ISettingsDAL members forward to the static methods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Settings;

namespace ValteMex.Orion.Core.Common
{
	public class SettingsDAL : ISettingsDAL
	{
		private static readonly Log log = new Log();

		private static readonly object settingsCacheLock = new object();
		/// <summary>
		/// MinValue marks the copy as expired, so the first read loads it.
		/// </summary>
		private static DateTime settingsCacheValidUntil = DateTime.MinValue;
		private static Dictionary<string, Dictionary<string, object>> settingsCache;

		private static class Columns
		{
			public const string CurrentValue = "CurrentValue";
			public const string DefaultValue = "DefaultValue";
			public const string Description = "Description";
		}

		private static void InvalidateCache()
		{
			settingsCacheValidUntil = DateTime.MinValue;
		}

		private static Dictionary<string, Dictionary<string, object>> LoadSettings()
		{
			using (var command = SqlHelper.GetTextCommand(@"SELECT SettingID, CurrentValue, DefaultValue, Description FROM Settings"))
			{
				var dataTable = SqlHelper.ExecuteDataTable(command);
				// Rows with a null SettingID are skipped, and IDs equal when case is ignored are
				// grouped so the first row wins. DBNull values are stored as null.
				var allSettings = dataTable.Rows.Cast<DataRow>().Where(r => NormalizeNull(r[0]) != null).GroupBy(r => r[0].ToString().ToLowerInvariant(),
					r => new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
						 {
							 {Columns.CurrentValue, NormalizeNull(r[1])},
							 {Columns.DefaultValue, NormalizeNull(r[2])},
							 {Columns.Description, NormalizeNull(r[3])},
						 }
					, StringComparer.OrdinalIgnoreCase).ToDictionary(k => k.Key, v => v.First(), StringComparer.OrdinalIgnoreCase);
				return allSettings;
			}
		}

		private static object NormalizeNull(object data)
		{
			if (data == DBNull.Value)
				return null;
			return data;
		}

		private static Dictionary<string, Dictionary<string, object>> SettingsCache
		{
			get
			{
				// Checked again inside the lock so threads that waited while another thread
				// reloaded do not load the table a second time.
				if (DateTime.UtcNow > settingsCacheValidUntil)
				{
					lock (settingsCacheLock)
					{
						if (DateTime.UtcNow > settingsCacheValidUntil)
						{
							settingsCache = LoadSettings();
							// With the default duration of 00:00:30, a load at 12:00:00 UTC keeps
							// the copy until 12:00:30.
							settingsCacheValidUntil = DateTime.UtcNow + SettingsDALSettings.Instance.SettingsDALCacheDuration;
						}
					}
				}
				return settingsCache;
			}
		}

		/// <summary>
		/// Returns null when the setting or column is absent or stored as NULL. Lookups ignore case
		/// because both dictionaries use case-insensitive comparers.
		/// </summary>
		private static object GetValue(string column, string configuration)
		{
			Dictionary<string, object> settings;
			if (!SettingsCache.TryGetValue(configuration, out settings))
				return null;
			object value;
			if (!settings.TryGetValue(column, out value))
				return null;
			return value;
		}

		public static int GetCurrentInt(string configuration, int defaultValue)
		{
			var result = GetValue(Columns.CurrentValue, configuration);
			// Convert.ToInt32 parses stored text, so "15" gives 15. Non-numeric text throws
			// FormatException instead of returning the default.
			return result != null ? Convert.ToInt32(result) : defaultValue;
		}

		public static string GetCurrentString(string configuration, string defaultValue)
		{
			var result = GetValue(Columns.Description, configuration);
			return result != null ? result.ToString() : defaultValue;
		}

		public static T GetCurrent<T>(string configuration, T defaultValue)
			where T : struct, IConvertible
		{
			var result = GetValue(Columns.CurrentValue, configuration);
			// Convert.ChangeType converts the stored value to T; a value it cannot convert throws
			// rather than falling back to the default.
			return result != null ? (T) Convert.ChangeType(result, typeof(T)) : defaultValue;
		}

		public static int GetDefaultInt(string configuration, int defaultValue)
		{
			var result = GetValue(Columns.DefaultValue, configuration);
			return result != null ? Convert.ToInt32(result) : defaultValue;
		}

		public static T GetDefault<T>(string configuration, T defaultValue)
			where T : struct, IConvertible
		{
			var result = GetValue(Columns.DefaultValue, configuration);
			return result != null ? (T) Convert.ChangeType(result, typeof(T)) : defaultValue;
		}

		/// <summary>
		/// Returns the current value as text, or an empty string for a null name, an unknown
		/// setting or a NULL value.
		/// </summary>
		public static string Get(string settingName)
		{
			if (settingName == null) return string.Empty;
			settingName = settingName.ToLowerInvariant();
			// Matches the key equal to the name, ignoring case.
			Dictionary<string, object> settings;
			SettingsCache.TryGetValue(settingName, out settings);
			if (settings == null)
				return string.Empty;
			object value;
			value = settings.TryGetValue(Columns.CurrentValue, out value) ? value : null;
			if (DBNull.Value == value || value == null)
				return string.Empty;
			return value.ToString();
		}

		/// <summary>
		/// Bypasses the cache and queries on the given connection. The match uses LIKE, so % and _
		/// in the name act as wildcards, and a null name is sent as an empty string.
		/// </summary>
		public static string Get(string settingName, SqlConnection conn)
		{
			using (var command = SqlHelper.GetTextCommand(@"SELECT CurrentValue FROM Settings WHERE SettingID LIKE @SettingID"))
			{
				command.Parameters.AddWithValue("@SettingID", (object)settingName ?? string.Empty);
				var value = SqlHelper.ExecuteScalar(command, conn);
				if (DBNull.Value == value || value == null)
					return string.Empty;
				return value.ToString();
			}
		}


		public static void Set(string settingName, double value)
		{
			// RTRIM lets IDs stored with trailing spaces match. Zero or several updated rows are
			// logged as an error, not thrown.
			using (var command = SqlHelper.GetTextCommand("UPDATE Settings SET CurrentValue=@Value WHERE RTRIM(SettingID) LIKE @SettingID"))
			{
				command.Parameters.AddWithValue("@Value", value);
				command.Parameters.AddWithValue("@SettingID", settingName);
				var rows = SqlHelper.ExecuteNonQuery(command);
				if (rows != 1)
				{
					log.ErrorFormat("Failure updating Setting \"{0}\"; rows updated: {1}.", settingName, rows);
				}
			}

			// Runs whether or not the update matched, so the next cached read reloads the table.
			InvalidateCache();
		}

		#region ISettingsDAL members

		/// <summary>
		/// Lets callers work through an ISettingsDAL instance while sharing the same static cache
		/// as direct calls.
		/// </summary>
		string ISettingsDAL.GetCurrentString(string configuration, string defaultValue)
		{
			return SettingsDAL.GetCurrentString(configuration, defaultValue);
		}

		int ISettingsDAL.GetDefaultInt(string configuration, int defaultValue)
		{
			return SettingsDAL.GetDefaultInt(configuration, defaultValue);
		}

		T ISettingsDAL.GetCurrent<T>(string configuration, T defaultValue)
		{
			return SettingsDAL.GetCurrent(configuration, defaultValue);
		}

		T ISettingsDAL.GetDefault<T>(string configuration, T defaultValue)
		{
			return SettingsDAL.GetDefault(configuration, defaultValue);
		}

		string ISettingsDAL.Get(string settingName)
		{
			return SettingsDAL.Get(settingName);
		}

		string ISettingsDAL.Get(string settingName, SqlConnection conn)
		{
			return SettingsDAL.Get(settingName, conn);
		}

		void ISettingsDAL.Set(string settingName, double value)
		{
			SettingsDAL.Set(settingName, value);
		}

		int ISettingsDAL.GetCurrentInt(string configuration, int defaultValue)
		{
			return GetCurrentInt(configuration, defaultValue);
		}

		#endregion // ISettingsDAL members
	}

	public class SettingsDALSettings : SettingsBase
	{
		private SettingsDALSettings() { }

		/// <summary>
		/// A single lazily created instance; Lazy's default mode builds it only once, even when
		/// several threads access it first at the same time.
		/// </summary>
		public static SettingsDALSettings Instance
		{
			get { return instance.Value; }
		}

		/// <summary>
		/// How long SettingsDAL keeps its copy of the Settings table; the default is 30 seconds.
		/// </summary>
		[Setting(Default = "00:00:30", ServiceRestartDependencies = new[] { "SWCollectorService", "OrionModuleEngine" })]
		public TimeSpan SettingsDALCacheDuration { get; internal set; }

		static readonly Lazy<SettingsDALSettings> instance = new Lazy<SettingsDALSettings>(() =>
		{
			var instance = new SettingsDALSettings();
			return instance;
		});
	}
}
