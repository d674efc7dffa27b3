/*
 * Runs SqlCommands and reports each run. The command methods take the caller's connection or open
 * one through DatabaseFunctions.OpenNewDatabaseConnection. They log the SQL at debug level through
 * SqlLogging and run it. Through SqlLogging they warn when it took longer than
 * LongRunningQueryTime, then pass the text, time and row count to LogToStatistics, which feeds
 * OnQueryExecuted and the SqlExecuted event. A connection opened here is disposed before
 * returning, except with readers, where CommandBehavior.CloseConnection hands it to the reader;
 * the scalar, non-query, DataSet and DataTable methods also dispose the command they are given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using ValteMex.Logging;

namespace ValteMex.Data.SQL
{
    public static class SqlHelper
    {
        #region Private Fields

        private static readonly Log log = new Log();

        /// <summary>
        /// Defaults to 30 seconds; SqlLogging reads it at each check, so a change applies from the
        /// next query.
        /// </summary>
        private static TimeSpan longRunningQueryTime = TimeSpan.FromSeconds(30);

        #endregion

        #region Public Properties

        /// <summary>
        /// Time taken to execute a query which makes that query a Long Running Query
        /// </summary>
        public static TimeSpan LongRunningQueryTime
        {
            get { return longRunningQueryTime; }
            set { longRunningQueryTime = value; }
        }

        #endregion

        #region Command Helpers

        /// <summary>
        /// CommandTimeout 0 lets the command run with no time limit; the Execute methods set the
        /// connection later.
        /// </summary>
        public static SqlCommand GetStoredProcCommand(string storedProcedureName)
        {
            return new SqlCommand
                   {
                       CommandType = CommandType.StoredProcedure,
                       CommandText = storedProcedureName,
                       CommandTimeout = 0
                   };
        }

        /// <summary>
        /// Same settings as GetStoredProcCommand, for SQL text; parameters are added by the caller.
        /// </summary>
        public static SqlCommand GetTextCommand(string sqlText)
        {
            return new SqlCommand
                   {
                       CommandType = CommandType.Text,
                       CommandText = sqlText,
                       CommandTimeout = 0
                   };
        }

        #endregion

        #region ExecuteScalar
        public static object ExecuteScalar(string storedProcedureName)
        {
            return ExecuteScalar(GetStoredProcCommand(storedProcedureName));
        }

        public static object ExecuteScalar(SqlCommand command)
        {
            return ExecuteScalar(command, null, null);
        }

        public static object ExecuteScalar(SqlCommand command, SqlConnection connection)
        {
            return ExecuteScalar(command, connection, null);
        }

        /// <summary>
        /// The caller's connection must already be open and is left open; one opened here is
        /// disposed in finally even when the command throws. The command itself is disposed in
        /// every case.
        /// </summary>
        public static object ExecuteScalar(SqlCommand command, SqlConnection connection, SqlTransaction transaction)
        {
            // Started before any connection is opened, so the reported time includes opening it.
            Stopwatch stopwatch = Stopwatch.StartNew();
            if (command == null)
                throw new ArgumentNullException("command");

            bool connectionOpenedInternally = false;
            if (connection == null)
            {
                connection = DatabaseFunctions.OpenNewDatabaseConnection();
                connectionOpenedInternally = true;
            }
            try
            {
                using (command)
                {
                    command.Connection = connection;

                    // A null transaction leaves a transaction already set on the command in place.
                    if (transaction != null) command.Transaction = transaction;

                    SqlLogging.LogSql(command);

                    // Wall-clock start for the long-running warning, kept apart from the stopwatch
                    // used for statistics.
                    DateTime timeStarted = DateTime.Now;

                    var result = command.ExecuteScalar();

                    SqlLogging.LogLongRunningQuery(timeStarted, SqlLogging.GetQueryLogString(command));

                    // Reports 1 as the row count for a scalar and passes the exact elapsed time,
                    // where the other methods round down to whole milliseconds.
                    LogToStatistics(command.CommandText, stopwatch.Elapsed, 1, command);

                    return result;
                }
            }
            finally
            {
                if (connectionOpenedInternally)
                    connection.Dispose();
            }
        }

        #endregion

        #region ExecuteReader
        /// <summary>
        /// The command is disposed as this returns, while the reader and the connection opened for
        /// it stay with the caller; disposing the reader closes that connection.
        /// </summary>
        public static IDataReader ExecuteReader(string storedProcedureName)
        {
            using (SqlCommand command = GetStoredProcCommand(storedProcedureName))
            {
                return ExecuteReader(command, null);
            }
        }

        public static IDataReader ExecuteReader(SqlCommand command)
        {
            return ExecuteReader(command, null);
        }

        /// <summary>
        /// Unlike ExecuteScalar, the command is not disposed. With no connection given, one is
        /// opened and tied to the reader by CloseConnection, so the caller must dispose the reader
        /// to release it; a caller's connection stays open after the reader closes.
        /// </summary>
        public static IDataReader ExecuteReader(SqlCommand command, SqlConnection connection)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            if (command == null)
                throw new ArgumentNullException("command");

            bool connectionOpenedInternally = (connection == null);
            command.Connection = connection ?? DatabaseFunctions.OpenNewDatabaseConnection();

            // Logged before execution, so the debug line appears even when the command fails.
            SqlLogging.LogSql(command);

            DateTime timeStarted = DateTime.Now;

            IDataReader result;
            try
            {
                result = command.ExecuteReader(connectionOpenedInternally ? CommandBehavior.CloseConnection : CommandBehavior.Default);
            }
            catch
            {
                // When no reader was created, nothing else would close the connection opened here,
                // so it is disposed before rethrowing.
                if (connectionOpenedInternally)
                    command.Connection.Dispose();
                throw;
            }

            SqlLogging.LogLongRunningQuery(timeStarted, SqlLogging.GetQueryLogString(command));

            // Row count 0 because rows are not known until the caller reads them; the time covers
            // opening the reader, not reading it.
            LogToStatistics(command.CommandText, TimeSpan.FromMilliseconds(stopwatch.ElapsedMilliseconds), 0, command);

            return result;
        }

        /// <summary>
        /// Runs in the caller's transaction; a connection opened here closes with the reader.
        /// </summary>
        public static IDataReader ExecuteReader(SqlCommand command, SqlConnection connection, SqlTransaction transaction)
        {
            return ExecuteReader(command, connection, transaction, connection == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);
        }

        /// <summary>
        /// The transaction is always assigned, so null clears one already on the command. The
        /// behaviour is used as given; with connection null it decides whether the opened
        /// connection closes with the reader, and on failure that connection is disposed.
        /// </summary>
        public static IDataReader ExecuteReader(SqlCommand command, SqlConnection connection, SqlTransaction transaction, CommandBehavior behavior)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            if (command == null)
                throw new ArgumentNullException("command");

            command.Connection = connection ?? DatabaseFunctions.OpenNewDatabaseConnection();
            command.Transaction = transaction;

            SqlLogging.LogSql(command);

            DateTime timeStarted = DateTime.Now;

            IDataReader result;
            try
            {
                result = command.ExecuteReader(behavior);
            }
            catch
            {
                if (connection == null)
                    command.Connection.Dispose();
                throw;
            }

            SqlLogging.LogLongRunningQuery(timeStarted, SqlLogging.GetQueryLogString(command));
            LogToStatistics(command.CommandText, TimeSpan.FromMilliseconds(stopwatch.ElapsedMilliseconds), 0, command);

            return result;
        }

        #endregion

        #region ExecuteDataset
        /// <summary>
        /// Fills on the caller's connection and transaction, which stay open.
        /// </summary>
        public static DataSet ExecuteDataSet(SqlCommand command, SqlConnection connection, SqlTransaction transaction)
        {
            // A null connection here makes the overload below open one of its own.
            command.Connection = connection;
            command.Transaction = transaction;
            return ExecuteDataSet(command, new DataSet());
        }

        public static DataSet ExecuteDataSet(string storedProcedureName)
        {
            return ExecuteDataSet(GetStoredProcCommand(storedProcedureName));
        }

        public static DataSet ExecuteDataSet(SqlCommand command)
        {
            DataSet dataSet = new DataSet();
            return ExecuteDataSet(command, dataSet);
        }

        /// <summary>
        /// Results are added to the given DataSet. A connection already on the command is used and
        /// left as it is, while one opened here is disposed when the fill ends; SqlDataAdapter.Fill
        /// opens a closed connection itself and closes it again afterwards.
        /// </summary>
        public static DataSet ExecuteDataSet(SqlCommand command, DataSet dataSet)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            if (command == null)
                throw new ArgumentNullException("command");

            SqlConnection connection = null;
            if (command.Connection == null)
            {
                connection = DatabaseFunctions.OpenNewDatabaseConnection();
                command.Connection = connection;
            }

            // using on a null connection disposes nothing, which keeps a caller's connection open.
            using (connection)
            {
                using (command)
                {
                    SqlLogging.LogSql(command);

                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                    {
                        DateTime timeStarted = DateTime.Now;

                        adapter.Fill(dataSet);

                        SqlLogging.LogLongRunningQuery(timeStarted, SqlLogging.GetQueryLogString(command));
                        // The row count is reported as 0 for a DataSet, which may hold several
                        // tables.
                        LogToStatistics(command.CommandText, TimeSpan.FromMilliseconds(stopwatch.ElapsedMilliseconds), 0, command);

                        return dataSet;
                    }
                }
            }
        }

        /// <summary>
        /// Fills on the caller's connection and transaction, which stay open.
        /// </summary>
        public static DataTable ExecuteDataTable(SqlCommand command, SqlConnection connection, SqlTransaction transaction)
        {
            command.Connection = connection;
            command.Transaction = transaction;
            return ExecuteDataTable(command, new DataTable());
        }

        public static DataTable ExecuteDataTable(SqlCommand command)
        {
            return ExecuteDataTable(command, new DataTable());
        }

        /// <summary>
        /// Same connection handling as ExecuteDataSet; rows go into the given table, and the
        /// Rows.Count reported afterwards includes rows the table already held.
        /// </summary>
        public static DataTable ExecuteDataTable(SqlCommand command, DataTable dataTable)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            if (command == null)
                throw new ArgumentNullException("command");

            SqlConnection connection = null;
            if (command.Connection == null)
            {
                connection = DatabaseFunctions.OpenNewDatabaseConnection();
                command.Connection = connection;
            }

            using (connection)
            {
                using (command)
                {
                    SqlLogging.LogSql(command);

                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                    {
                        DateTime timeStarted = DateTime.Now;

                        adapter.Fill(dataTable);

                        SqlLogging.LogLongRunningQuery(timeStarted, SqlLogging.GetQueryLogString(command));
                        LogToStatistics(command.CommandText, TimeSpan.FromMilliseconds(stopwatch.ElapsedMilliseconds), dataTable.Rows.Count, command);

                        return dataTable;
                    }
                }
            }
        }
        #endregion

        #region ExecuteNonQuery

        public static int ExecuteNonQuery(string storedProcedureName)
        {
            return ExecuteNonQuery(GetStoredProcCommand(storedProcedureName));
        }

        public static int ExecuteNonQuery(SqlCommand command)
        {
            return ExecuteNonQuery(command, null, null);
        }

        public static int ExecuteNonQuery(SqlCommand command, SqlConnection connection)
        {
            return ExecuteNonQuery(command, connection, null);
        }

        /// <summary>
        /// Same ownership as ExecuteScalar. The result is the number of rows affected, or -1 when
        /// SQL Server reports none (for example under SET NOCOUNT ON), and it is also the row count
        /// passed to statistics.
        /// </summary>
        public static int ExecuteNonQuery(SqlCommand command, SqlConnection connection, SqlTransaction transaction)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            if (command == null)
                throw new ArgumentNullException("command");

            bool connectionOpenedInternally = false;
            if (connection == null)
            {
                connection = DatabaseFunctions.OpenNewDatabaseConnection();
                connectionOpenedInternally = true;
            }

            try
            {
                using (command)
                {
                    command.Connection = connection;

                    if (transaction != null)
                        command.Transaction = transaction;

                    SqlLogging.LogSql(command);

                    DateTime timeStarted = DateTime.Now;

                    int result = command.ExecuteNonQuery();

                    SqlLogging.LogLongRunningQuery(timeStarted, SqlLogging.GetQueryLogString(command));
                    LogToStatistics(command.CommandText, TimeSpan.FromMilliseconds(stopwatch.ElapsedMilliseconds), result, command);

                    return result;
                }
            }
            finally
            {
                if (connectionOpenedInternally)
                    connection.Dispose();
            }
        }
        #endregion

        #region BulkInserts

        /// <summary>
        /// Copies every row of the table over a new connection with default options and no
        /// transaction; the connection is disposed on return, and BulkCopyTimeout 0 removes the
        /// time limit.
        /// </summary>
        public static void ExecuteBulkCopy(string destinationTable, DataTable table)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            using (SqlConnection connection = DatabaseFunctions.OpenNewDatabaseConnection())
            {
                using (SqlBulkCopy bc = new SqlBulkCopy(connection))
                {
                    // The debug message carries the row count and is reused as the long-running
                    // warning text.
                    var message = string.Format("SQL: Bulk loading {0} with {1} rows.", destinationTable, table.Rows.Count);
                    log.Debug(message);

                    bc.DestinationTableName = destinationTable;
                    bc.BulkCopyTimeout = 0;

                    DateTime timeStarted = DateTime.Now;

                    bc.WriteToServer(table);

                    SqlLogging.LogLongRunningQuery(timeStarted, message);
                    LogToStatistics("BulkCopy: " + destinationTable, TimeSpan.FromMilliseconds(stopwatch.ElapsedMilliseconds), 0);
                    return;
                }
            }
        }

        public static void ExecuteBulkCopy(string destinationTable, IDataReader reader, SqlBulkCopyOptions options)
        {
            ExecuteBulkCopy(destinationTable, reader, null, null, options, null);
        }

        /// <summary>
        /// Each pair maps a reader column (key) to a column of the destination table (value).
        /// </summary>
        public static void ExecuteBulkCopy(string destinationTable, IDataReader reader, SqlBulkCopyOptions options, IDictionary<string, string> columnMappings)
        {
            ExecuteBulkCopy(destinationTable, reader, null, null, options, columnMappings);
        }

        public static void ExecuteBulkCopy(string destinationTable, IDataReader reader, SqlConnection connection, SqlTransaction transaction, SqlBulkCopyOptions options)
        {
            ExecuteBulkCopy(destinationTable, reader, connection, transaction, options, null);
        }

        /// <summary>
        /// A connection opened here is disposed on return; a connection from the caller is left
        /// open, so a temp table made on it can be filled.
        /// </summary>
        public static void ExecuteBulkCopy(string destinationTable, IDataReader reader, SqlConnection connection, SqlTransaction transaction, SqlBulkCopyOptions options, IDictionary<string, string> columnMappings)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            Stopwatch stopwatch = Stopwatch.StartNew();
            bool connectionOpenedInternally = (connection == null);
            if (connectionOpenedInternally)
                connection = DatabaseFunctions.OpenNewDatabaseConnection();
            try
            {
                // A transaction passed in must belong to the same connection as the copy.
                using (SqlBulkCopy bc = new SqlBulkCopy(connection, options, transaction))
                {
                    var message = string.Format("SQL: Bulk loading {0} from a data reader.", destinationTable);
                    log.Debug(message);

                    bc.DestinationTableName = destinationTable;
                    bc.BulkCopyTimeout = 0;
                    // Without mappings, SqlBulkCopy matches reader columns to table columns by
                    // position.
                    if (columnMappings != null)
                    {
                        foreach (var mapping in columnMappings)
                            bc.ColumnMappings.Add(mapping.Key, mapping.Value);
                    }

                    DateTime timeStarted = DateTime.Now;

                    // The reader is read to its end here; disposing it is left to the caller.
                    bc.WriteToServer(reader);

                    SqlLogging.LogLongRunningQuery(timeStarted, message);
                    LogToStatistics("BulkCopy: " + destinationTable, TimeSpan.FromMilliseconds(stopwatch.ElapsedMilliseconds), 0);
                }
            }
            finally
            {
                if (connectionOpenedInternally)
                    connection.Dispose();
            }
        }

        #endregion

        #region Readers

        /// <summary>
        /// True when the text command, run with the given parameters, returns at least one row.
        /// </summary>
        public static bool ExecuteExistsParams(string sqlText, params SqlParameter[] parameters)
        {
            // ExecuteReader opens its own connection with CloseConnection, so disposing the reader
            // releases it; Read only checks for a first row.
            using (SqlCommand command = GetTextCommand(sqlText))
            {
                if (parameters != null)
                    command.Parameters.AddRange(parameters);

                using (IDataReader reader = ExecuteReader(command))
                {
                    return reader.Read();
                }
            }
        }

        /// <summary>
        /// The field of the current row as T, or null where the database holds NULL.
        /// </summary>
        public static T? GetFieldOrNull<T>(IDataRecord record, int index) where T : struct
        {
            // Convert.ChangeType lets the stored type differ from T: an int column holding 42 read
            // as GetFieldOrNull<long> gives 42L, and a value that does not fit T throws
            // OverflowException.
            if (record.IsDBNull(index))
                return null;

            return (T)Convert.ChangeType(record.GetValue(index), typeof(T), CultureInfo.InvariantCulture);
        }

        #endregion

        /// <summary>
        /// Raised after each run with the query text, its parameters, the time taken and the
        /// caller's stack (the Hubble recorder collects these).
        /// </summary>
        public static event EventHandler<SqlExecutedEventArgs> SqlExecuted;

        /// <summary>
        /// Called before SqlExecuted with the query text, the elapsed time and the row count each
        /// method passes (1 for a scalar, 0 for readers, DataSets and bulk copies).
        /// </summary>
        public static Action<string, TimeSpan, int?> OnQueryExecuted { get; set; }

        /// <summary>
        /// command is optional because the bulk copies pass only a label such as "BulkCopy:
        /// dbo.Target"; SqlParameters is then empty.
        /// </summary>
        private static void LogToStatistics(string query, TimeSpan elapsedTime, int? rows, SqlCommand command = null)
        {
            if (OnQueryExecuted != null)
            {
                OnQueryExecuted(query, elapsedTime, rows);
            }

            // Copied to a local so a handler removed between the check and the call can't cause a
            // NullReferenceException. The sender is null since the class is static, and
            // Environment.StackTrace is captured on every run that has a subscriber.
            var handler = SqlExecuted;
            if (handler != null)
            {
                handler(null, new SqlExecutedEventArgs
                {
                    Sql = query,
                    SqlParameters = command == null ? string.Empty : string.Join(", ", command.Parameters.Cast<SqlParameter>().Select(p => p.ParameterName + "=" + p.Value)),
                    QueryTime = elapsedTime,
                    StackTrace = Environment.StackTrace
                });
            }
        }

        /// <summary>
        /// The column's value as T, or default(T) for DBNull.
        /// </summary>
        public static T GetFieldOrDefault<T>(this IDataRecord reader, int ordinal)
        {
            // Uses a direct cast, so T must be the column's exact CLR type; an int column read as
            // long throws InvalidCastException, where GetFieldOrNull converts instead.
            return reader.IsDBNull(ordinal) ? default(T) : (T)reader.GetValue(ordinal);
        }
    }
}
