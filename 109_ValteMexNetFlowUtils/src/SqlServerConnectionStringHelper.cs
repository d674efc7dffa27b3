/*
 * Prepares SQL Server connection strings for display by masking the password when SQL login
 * credentials are present, and can swap localhost aliases in a data source for a machine name.
 * Parsing goes through SqlConnectionStringBuilder, so the output is the builder's normalized form,
 * not the input text.
 */
using System;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace ValteMex.NetFlow.Utils
{
	public class SqlServerConnectionStringHelper
	{
		public const string DefaultPasswordReplacement = "***";

		public const string InvalidConnectionString = "Invalid connection string";

		private static readonly Regex LocalhostRegex = new Regex("(?<=\\w+:|^)\\s*(\\.|::1|127.0.0.1|localhost|\\(local\\))\\s*(?=,|\\\\|$)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

		public static string GetPasswordSafeConnectionString(string connectionString)
		{
			return GetPasswordSafeConnectionString(connectionString, "***");
		}

		/// <summary>
		/// Blank input comes back unchanged, and input the builder cannot parse becomes the
		/// InvalidConnectionString text, so unparsed text is never returned.
		/// </summary>
		public static string GetPasswordSafeConnectionString(string connectionString, string passwordReplacement)
		{
			if (string.IsNullOrWhiteSpace(connectionString))
			{
				return connectionString;
			}
			SqlConnectionStringBuilder sqlConnectionStringBuilder = TryCreateConnectionStringBuilder(connectionString);
			if (sqlConnectionStringBuilder == null)
			{
				return "Invalid connection string";
			}
			SetSecurePassword(sqlConnectionStringBuilder, passwordReplacement);
			return sqlConnectionStringBuilder.ConnectionString;
		}

		/// <summary>
		/// The mask is set when either a password or a user ID is present, so a string with only a
		/// user ID gains a Password entry. A string with neither, such as one using integrated
		/// security, is left alone. A null replacement writes an empty password.
		/// </summary>
		private static void SetSecurePassword(SqlConnectionStringBuilder builder, string passwordReplacement)
		{
			bool flag = false;
			if (!string.IsNullOrEmpty(builder.Password))
			{
				flag = true;
			}
			else if (!string.IsNullOrEmpty(builder.UserID))
			{
				flag = true;
			}
			if (flag)
			{
				builder.Password = passwordReplacement ?? string.Empty;
			}
		}

		private static SqlConnectionStringBuilder TryCreateConnectionStringBuilder(string connectionString)
		{
			try
			{
				return new SqlConnectionStringBuilder(connectionString);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// A null dataSource is treated as an empty string.
		/// </summary>
		public static string ReplaceLocalhost(string dataSource, string localMachineName)
		{
			return LocalhostRegex.Replace(dataSource ?? string.Empty, (Match match) => localMachineName);
		}
	}
}
