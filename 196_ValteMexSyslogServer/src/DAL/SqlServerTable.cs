/*
 * Creates a SQL Server table whose five nullable columns match the SyslogEntity fields. It first
 * runs a parameterized INFORMATION_SCHEMA lookup on the name and throws if a table with that name
 * exists. Otherwise it splices a bracket-quoted name into the CREATE statement, because a table
 * name cannot be bound as a query parameter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Logging;

namespace ValteMex.SyslogServer.DAL
{
    /// <summary>
    /// Functionality to handle table creation
    /// </summary>
    public class SqlServerTable
    {
        private static readonly Log Log = new Log(typeof(SqlServerTable));
        // SQL strings
        private const string strSQLCheckTableExists = @"IF EXISTS(
                                                SELECT 1 FROM INFORMATION_SCHEMA.TABLES 
                                                WHERE TABLE_NAME = @TableName) 
                                                SELECT 1 ELSE SELECT 0";

        private const string strSQLCreateTable = @"CREATE TABLE @TableName(
	                                            [MsgDate] [date] NULL,
	                                            [MsgTime] [time] NULL,
	                                            [MsgPriority] [varchar](30) NULL,
	                                            [MsgHostname] [varchar](255) NULL,
	                                            [MsgText] [varchar](4096) NULL
                                            )";

        /// <summary>
        /// Creates new SQL Table
        /// </summary>
        /// <param name="connectionString">Connection string for SQL Server connection</param>
        /// <param name="tableName">
        /// Name of the table where new records will be placed. 
        /// This name must match the automatically mapped entity fields exactly.
        /// </param>
        public bool Create(string connectionString, string tableName)
        {
            using (SqlConnection sqlConnection = new SqlConnection(connectionString))
            {
                sqlConnection.Open();

                int result;
                using (SqlCommand cmd = new SqlCommand(strSQLCheckTableExists, sqlConnection))
                {
                    cmd.Parameters.Add("@TableName", SqlDbType.NVarChar).Value = tableName;
                    // The query selects the int literal 1 or 0, so the cast to int holds.
                    result = (int)cmd.ExecuteScalar();
                }

                if (result == 1)
                {
                    sqlConnection.Close();
                    throw new Exception(
                        "Unable to create table " + tableName + " in database " + sqlConnection.Database + ". Table with this name already exists.");
                }

                // Doubling each closing bracket keeps the name inside one identifier, e.g. a]b
                // becomes [a]]b]; a null name becomes [].
                string quotedTableName = "[" + (tableName ?? string.Empty).Replace("]", "]]") + "]";
                using (var cmd = new SqlCommand(strSQLCreateTable.Replace("@TableName", quotedTableName), sqlConnection))
                {
                    cmd.ExecuteNonQuery();
                }
                Log.Debug("Table " + tableName + " is created in database " + sqlConnection.Database);
                sqlConnection.Close();
            }
            // Success always returns true; every failure surfaces as an exception instead.
            return true;
        }
    }
}
