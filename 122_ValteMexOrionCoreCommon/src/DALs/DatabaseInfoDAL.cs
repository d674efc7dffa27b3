using System;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
	/// <summary>
	/// Provides information about the OrionDB server and database
	/// </summary>
	public class DatabaseInfoDAL : IDatabaseInfoDAL
	{
        /// <summary>
		/// Returns the version of the SQL Server engine for the OrionDB.
		/// Example: Microsoft SQL Server 2008 (10.0.2271.0)
		/// </summary>
		/// <returns>The version of the SQL Server</returns>
		public static string GetSQLEngineVersion()
		{
			using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT @@Version As Version"))
			{
				return (string)SqlHelper.ExecuteScalar(cmd);
			}
		}

		/// <summary>
		/// Returns the version of the OrionDB database.
		/// </summary>
		/// <returns>OrionDB version</returns>
		public static string GetOrionDBVersion()
		{
			using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT dbo.GetCoreDbVersion() As Version"))
			{
				// ToString throws if the scalar comes back null.
				return SqlHelper.ExecuteScalar(cmd).ToString();
			}
		}

		/// <summary>
		/// Version of the product instance of SQL Server
		/// </summary>
		/// <returns>Version of the product instance of SQL Server. Format: major.minor.build.revision</returns>
		public static Version GetSQLEngineProductVersion()
		{
		    // ResourceVersion is read as a string such as major.minor.build.revision;
		    // System.Version throws if the text does not parse.
		    Version dbVersion = new Version((string)SqlHelper.ExecuteScalar(SqlHelper.GetTextCommand("SELECT SERVERPROPERTY('ResourceVersion')")));
			return dbVersion;
		}

		/// <summary>
		/// Edition of the SQL Server instance.
		/// </summary>
		public static string GetSQLEngineEdition()
		{
			string dbVersion = (string)SqlHelper.ExecuteScalar(SqlHelper.GetTextCommand("SELECT SERVERPROPERTY('edition')"));
			return dbVersion;
		}

		/// <summary>
		/// Edition of the database engine for SQL Siginifies the type of SQL Server db.
		/// expressEditionBasedEngine (2008+) = 4
		/// ExpressEdition (2012 Express)= 4
		/// Azure Sql Database = 5 (azure only)
		/// </summary>
		public static int GetEngineEdition()
		{
			using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT SERVERPROPERTY('EngineEdition')"))
			{
				// Convert.ToInt32 turns the sql_variant result into an int; a null result becomes
				// 0.
				return Convert.ToInt32(SqlHelper.ExecuteScalar(cmd));
			}
		}

		public static bool IsAWSDB()
		{
			using (SqlCommand cmd = SqlHelper.GetTextCommand("IF DB_ID('rdsadmin') IS NOT NULL SELECT HAS_DBACCESS(name) FROM sys.databases WHERE name = 'model'"))
			{
				// On an instance with an rdsadmin database, access to model is checked and no
				// access counts as AWS; with no rdsadmin the batch returns nothing,
				// Convert.ToInt32(null) gives 0, and the result is also true.
				return Convert.ToInt32(SqlHelper.ExecuteScalar(cmd)) == 0;
			}
		}

		/// <summary>
		/// Checks whether the SQL Server instance runs in a virtual machine.
		/// </summary>
		/// <returns>true if discovered database is vDB otherwise return false.</returns>
		public static bool IsVirtualMachine()
		{
			using (SqlCommand cmd = SqlHelper.GetTextCommand("SELECT virtual_machine_type FROM sys.dm_os_sys_info;"))
			{
				// virtual_machine_type 1 is treated as a virtual machine; any other value returns
				// false.
				return Convert.ToInt32(SqlHelper.ExecuteScalar(cmd)) == 1;
			}
		}
		
		/// <summary>
		/// Get the database size limit of the SQL Server Express edition.
		/// </summary>
		/// <returns>Return database limits for SQlServerExpress</returns>
		public static double GetDatabaseLimitInMegabytes()
		{
			// return -1 if instance is Non express
			if (GetSQLEngineEdition().IndexOf("Express Edition", StringComparison.OrdinalIgnoreCase) == -1)
			{
				return -1;
			}

			// Only reached for Express editions, where the size limit depends on the release.
			Version version = GetSQLEngineProductVersion();

			// below check will help of 2008 R2 and above versions
			var isVersion2012orAbove = version.Major > 10 || (version.Major >= 10 && version.Minor >= 50);

			// returning 10 GB for db limits as in sql 2008 R2 express and later limit is 10 GB per database
			return isVersion2012orAbove ? 10000d :
				4000d;
		}

		/// <summary>
		/// Get current database size from file size
		/// </summary>
		public static double GetDatabaseSizeInMegaBytes()
		{
			// Size is counted in 8 KB pages, so 1280 pages give 1280*8/1024.0 = 10 MB; casting to
			// bigint keeps the sum from overflowing int on large files.
			return (double)(decimal)SqlHelper.ExecuteScalar(SqlHelper.GetTextCommand("SELECT SUM(CAST(size as bigint))*8/1024.0 FROM sysfiles"));
		}
		
		/// <summary>
		/// Gets the record count by passing the query in DB
		/// </summary>
		/// <param name="query">Query to get the count of records</param>
		public static int GetCountOfRecords(string query)
		{
			// The query text runs as given, so it must return a single count value in the first
			// column.
			using (SqlCommand cmd = SqlHelper.GetTextCommand(query))
			{
				return Convert.ToInt32(SqlHelper.ExecuteScalar(cmd));
			}
		}

		/// <summary>
		/// Explicit interface members forward to the static methods so callers can use either form.
		/// </summary>
		double IDatabaseInfoDAL.GetDatabaseSizeInMegaBytes()
		{
			return GetDatabaseSizeInMegaBytes();
		}

		double IDatabaseInfoDAL.GetDatabaseLimitInMegabytes()
		{
			return GetDatabaseLimitInMegabytes();
		}
	}
}
