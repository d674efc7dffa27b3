using System;
using System.Data.SqlClient;
using System.IO;
using Microsoft.Win32;

namespace ValteMex.Orion.Common
{
	/// <summary>
	/// Core settings of the installation, kept as values of HKLM\SOFTWARE\ValteMex\Orion\Core
	/// (InstallPath, ConnectionString, IsDemoServer and the other core settings).
	/// </summary>
	public static class OrionConfiguration
	{
		private const string CoreKey = @"SOFTWARE\ValteMex\Orion\Core";
		private static string connectionString;

		public static string InstallPath
		{
			get
			{
				var path = GetCoreSetting("InstallPath") as string;
				return string.IsNullOrWhiteSpace(path) ? Path.GetDirectoryName(typeof(OrionConfiguration).Assembly.Location) : path;
			}
		}

		public static string ConnectionString
		{
			get { return connectionString ?? (connectionString = GetCoreSetting("ConnectionString") as string); }
		}

		public static void ClearConnectionString()
		{
			connectionString = null;
		}

		public static bool IsDemoServer
		{
			get
			{
				bool demo;
				return bool.TryParse(Convert.ToString(GetCoreSetting("IsDemoServer")), out demo) && demo;
			}
		}

		/// <summary>
		/// Returns the connection string with its connect timeout set to the given seconds.
		/// </summary>
		public static string ParseConnectionString(string connectionString, int connectTimeout)
		{
			return new SqlConnectionStringBuilder(connectionString) { ConnectTimeout = connectTimeout }.ConnectionString;
		}

		public static object GetCoreSetting(string name)
		{
			using (var key = Registry.LocalMachine.OpenSubKey(CoreKey))
			{
				return key?.GetValue(name);
			}
		}

		public static void SetCoreSetting(string name, object value)
		{
			using (var key = Registry.LocalMachine.CreateSubKey(CoreKey))
			{
				key.SetValue(name, value);
			}
		}
	}
}
