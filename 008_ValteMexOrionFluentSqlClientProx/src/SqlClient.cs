/*
 * Turns fluent command and bulk copy descriptions into ADO.NET SqlCommand and SqlBulkCopy objects
 * and runs them on one SqlConnection, which a factory supplies at construction. Before it builds
 * anything, each Execute call goes through PrepareConnectionAndTransactionIfNeeded. That method
 * opens the connection on demand and, when transactions are on, begins one transaction that later
 * calls reuse until Commit clears it. For debug logging, commands are rendered as readable T-SQL,
 * and StopwatchLogger times each call. Dispose releases any uncommitted transaction and then the
 * connection.
 */
using ValteMex.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace ValteMex.Orion.FluentSqlClientProxy
{
    class SqlClient : IDisposable, ISqlClient
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Set at construction. When true, every call on this instance shares the transaction field
        /// until Commit.
        /// </summary>
        private readonly bool useTransaction;
        private SqlConnection connection;
        /// <summary>
        /// Null until the first call made with useTransaction set, and null again after Commit or
        /// Dispose.
        /// </summary>
        private SqlTransaction transaction;

        internal static string RenderToLogMessage(IFluentSqlClientCommand command)
        {
            try
            {
                if (command.CommandType == CommandType.StoredProcedure)
                {
                    return $"EXEC {command.CommandText} {string.Join(", ", command.Parameters.Select(RenderSqlParameterValue))}";
                }

                // Single quotes are doubled so the text stays a valid N'' literal; for example,
                // SELECT 'a' becomes N'SELECT ''a'''.
                string EXEC = $"EXEC sp_executesql N'{command.CommandText.Replace("'", "''")}'";

                // The definition list and value list are added only when parameters exist, for
                // example N'@id Int, @name NVarChar(50)', @id=5, @name=N'x'.
                if (command.Parameters.Any())
                {
                    EXEC += $", N'{string.Join(", ", command.Parameters.Select(RenderSqlParameterDefinition))}', {string.Join(", ", command.Parameters.Select(RenderSqlParameterValue))}";
                }

                return EXEC;
            }
            catch (Exception exception)
            {
                return "Couldn't render IFluentSqlClientCommand to log message. Exception: " + exception;
            }
        }

        private static string RenderSqlParameterDefinition(SqlParameter param)
        {
            string size;
            switch (param.SqlDbType)
            {
                case SqlDbType.Binary:
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.NVarChar:
                case SqlDbType.VarBinary:
                case SqlDbType.VarChar:
                case SqlDbType.Variant:
                    size = $"{param.SqlDbType.ToString()}({param.Size})";
                    break;
                default:
                    size = param.SqlDbType.ToString();
                    break;
            }

            string direction = param.Direction == ParameterDirection.Input ? "" : $" {param.Direction.ToString()}";
            
            return $"{param.ParameterName} {size}{direction}";
        }

        private static string RenderSqlParameterValue(SqlParameter param)
        {
            // Only a CLR null is written as NULL; any other value falls through to the per-type
            // formatting below.
            if (param.Value == null)
            {
                return $"{param.ParameterName}=NULL";
            }

            var sqlDbType = param.SqlDbType;

            switch (sqlDbType)
            {
                case SqlDbType.Binary:
                case SqlDbType.VarBinary:
                    {
                        // A byte array is written as a hex literal, so the bytes 1 and 255 give
                        // 0x01FF; a value that is not a byte array falls back to a CAST
                        // expression.
                        var val = param.Value as byte[];

                        if (val != null)
                        {
                            return $"{param.ParameterName}=0x{BitConverter.ToString(val).Replace("-", String.Empty)}";
                        }

                        return $"{param.ParameterName}=CAST({param.Value} AS {param.SqlDbType.ToString()}({param.Size}))";
                    }
                case SqlDbType.Char:
                case SqlDbType.UniqueIdentifier:
                case SqlDbType.Text:
                case SqlDbType.VarChar:
                case SqlDbType.Variant:
                    return $"{param.ParameterName}='{param.Value}'";

                case SqlDbType.NChar:
                case SqlDbType.NVarChar:
                case SqlDbType.NText:
                case SqlDbType.Xml:
                    return $"{param.ParameterName}=N'{param.Value}'";

                case SqlDbType.Date:
                case SqlDbType.DateTime:
                case SqlDbType.Time:
                case SqlDbType.DateTime2:
                    // DateTime values use the sortable "s" format; any other value is written with
                    // its ToString().
                    return $"{param.ParameterName}='{((param.Value as DateTime?)?.ToString("s") ?? param.Value.ToString())}'";

                default:
                    return $"{param.ParameterName}={param.Value}";
            }
        }

        /// <summary>
        /// Lists each mapping as source name and ordinal, then destination name and ordinal. Like
        /// the command overload, it returns error text instead of throwing.
        /// </summary>
        internal static string RenderToLogMessage(IFluentSqlClientBulkCopy bulkCopy)
        {
            try
            {
                return $"BulkCopy to {bulkCopy.DestinationTableName} with mappings: {string.Join(", ", bulkCopy.ColumnMappings.Select(cm => $"{cm.SourceColumn}({cm.SourceOrdinal}) => {cm.DestinationColumn}({cm.DestinationOrdinal})"))}";
            }
            catch (Exception exception)
            {
                return "Couldn't render IFluentSqlClientBulkCopy to log message. Exception: " + exception;
            }
        }

        /// <summary>
        /// Calls the factory once, right away, and rejects a null result so that later members can
        /// rely on connection being set. The connection is not opened here; that waits for the
        /// first Execute call.
        /// </summary>
        public SqlClient(Func<SqlConnection> connectionFactoryMethod, bool useTransaction)
        {
            connection = connectionFactoryMethod();
            if (connection == null)
            {
                throw new ArgumentException(@"Connection factory method returned null value instead of valid SqlConnection", nameof(connectionFactoryMethod));
            }

            this.useTransaction = useTransaction;
        }

        /// <summary>
        /// Runs before every command and every bulk copy. The connection is opened only when its
        /// state is not Open, which lets one instance serve many calls. The transaction is begun
        /// once and then reused, so all calls between two Commit calls share it.
        /// </summary>
        private void PrepareConnectionAndTransactionIfNeeded()
        {
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            if (useTransaction)
            {
                Log.DebugFormat(transaction == null
                    ? "Beginning new transaction."
                    : "Continue using transaction from previous call.");

                if (transaction == null)
                {
                    transaction = connection.BeginTransaction();
                }
            }
        }

        /// <summary>
        /// Builds a fresh SqlCommand for each call, bound to this connection and to the current
        /// transaction, which is null when transactions are off. ADO.NET requires a command on a
        /// connection with a pending local transaction to carry that transaction.
        /// </summary>
        private SqlCommand ConvertToSqlCommand(IFluentSqlClientCommand command)
        {
            PrepareConnectionAndTransactionIfNeeded();

            if (Log.IsDebugEnabled)
            {
                Log.Debug("Preparing SqlCommand. " + RenderToLogMessage(command));
            }

            var sqlCommand = new SqlCommand(command.CommandText, connection, transaction) { CommandType = command.CommandType };
            // A SqlParameter can belong to only one collection at a time, so each Execute method
            // clears this collection in finally; that lets the same parameters be used again
            // later.
            foreach (var param in command.Parameters)
            {
                sqlCommand.Parameters.Add(param);
            }
            return sqlCommand;
        }

        /// <summary>
        /// Does for bulk copies what ConvertToSqlCommand does for commands: it opens the
        /// connection, then passes the shared transaction to SqlBulkCopy together with the caller's
        /// options, destination table and mappings.
        /// </summary>
        private SqlBulkCopy ConvertToSqlBulkCopy(IFluentSqlClientBulkCopy bulkCopy)
        {
            PrepareConnectionAndTransactionIfNeeded();

            if (Log.IsDebugEnabled)
            {
                Log.Debug("Preparing SqlBulkCopy. " + RenderToLogMessage(bulkCopy));
            }

            var sqlBulkCopy = new SqlBulkCopy(connection, bulkCopy.Options, transaction) { DestinationTableName = bulkCopy.DestinationTableName };
            foreach (var mapping in bulkCopy.ColumnMappings)
            {
                sqlBulkCopy.ColumnMappings.Add(mapping);
            }
            return sqlBulkCopy;
        }

        /// <summary>
        /// Does nothing when no transaction is open. Setting the field to null makes the next call
        /// begin a new transaction.
        /// </summary>
        public void Commit()
        {
            if (transaction != null)
            {
                Log.Debug("Committing transaction.");
                transaction.Commit();
                transaction.Dispose();
                transaction = null;
            }
        }

        /// <summary>
        /// An uncommitted transaction is disposed first, which rolls it back in ADO.NET, and then
        /// the connection is disposed. Nulling both fields makes a second Dispose do nothing.
        /// </summary>
        public void Dispose()
        {
            if (transaction != null)
            {
                Log.Debug("Disposing transaction.");
                transaction.Dispose();
                transaction = null;
            }
            if (connection != null)
            {
                Log.Debug("Disposing connection.");
                connection.Dispose();
                connection = null;
            }
        }

        public int ExecuteNonQuery(IFluentSqlClientCommand command)
        {
            // The StopwatchLogger is created first, so the logged time includes opening the
            // connection and building the command.
            using (new StopwatchLogger(ts => Log.Debug("ExecuteNonQuery completed in " + ts), Log.IsDebugEnabled))
            using (var sqlCommand = ConvertToSqlCommand(command))
            {
                try
                {
                    return sqlCommand.ExecuteNonQuery();
                }
                finally
                {
                    sqlCommand.Parameters.Clear();
                }
            }
        }

        public object ExecuteScalar(IFluentSqlClientCommand command)
        {
            using (new StopwatchLogger(ts => Log.Debug("ExecuteScalar completed in " + ts), Log.IsDebugEnabled))
            using (var sqlCommand = ConvertToSqlCommand(command))
            {
                try
                {
                    return sqlCommand.ExecuteScalar();
                }
                finally
                {
                    sqlCommand.Parameters.Clear();
                }
            }
        }

        /// <summary>
        /// Maps a DBNull result to null for reference types and Nullable&lt;&gt; types, so T = int?
        /// gives null. A non-nullable value type such as int throws an InvalidCastException that
        /// names the type, instead of failing at the unboxing cast.
        /// </summary>
        public T ExecuteScalar<T>(IFluentSqlClientCommand command)
        {
            var result = ExecuteScalar(command);

            if (DBNull.Value.Equals(result))
            {
                Type type = typeof(T);
                if (type.IsValueType && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)))
                {
                    throw new InvalidCastException($"Couldn't cast DBNull value to value type {type}");
                }

                result = null;
            }

            return (T)result;
        }

        /// <summary>
        /// The open reader is returned to the caller, who must dispose it. The SqlCommand and its
        /// parameters are released as soon as the reader is returned, so the logged time covers
        /// only starting the query, not reading the rows.
        /// </summary>
        public IDataReader ExecuteReader(IFluentSqlClientCommand command)
        {
            using (new StopwatchLogger(ts => Log.Debug("ExecuteReader completed in " + ts), Log.IsDebugEnabled))
            using (var sqlCommand = ConvertToSqlCommand(command))
            {
                try
                {
                    return sqlCommand.ExecuteReader();
                }
                finally
                {
                    sqlCommand.Parameters.Clear();
                }
            }
        }

        /// <summary>
        /// Passes each row to convert and collects the results, then disposes the reader; an empty
        /// result gives an empty array.
        /// </summary>
        public T[] ExecuteReader<T>(IFluentSqlClientCommand command, Func<IDataReader, T> convert)
        {
            var resultList = new List<T>();

            using (var result = ExecuteReader(command))
            {
                while (result.Read())
                {
                    resultList.Add(convert(result));
                }

            }
            return resultList.ToArray();
        }

        /// <summary>
        /// The three bulk copy overloads differ only in the source they pass to WriteToServer; each
        /// SqlBulkCopy is disposed after its single write.
        /// </summary>
        public void ExecuteBulkCopy(IFluentSqlClientBulkCopy bulkCopy, DataRow[] dataRows)
        {
            using (new StopwatchLogger(ts => Log.Debug("ExecuteBulkCopy completed in " + ts), Log.IsDebugEnabled))
            using (var sqlBulkCopy = ConvertToSqlBulkCopy(bulkCopy))
            {
                sqlBulkCopy.WriteToServer(dataRows);
            }
        }

        public void ExecuteBulkCopy(IFluentSqlClientBulkCopy bulkCopy, DataTable dataTable)
        {
            using (new StopwatchLogger(ts => Log.Debug("ExecuteBulkCopy completed in " + ts), Log.IsDebugEnabled))
            using (var sqlBulkCopy = ConvertToSqlBulkCopy(bulkCopy))
            {
                sqlBulkCopy.WriteToServer(dataTable);
            }
        }

        public void ExecuteBulkCopy(IFluentSqlClientBulkCopy bulkCopy, IDataReader dataReader)
        {
            using (new StopwatchLogger(ts => Log.Debug("ExecuteBulkCopy completed in " + ts), Log.IsDebugEnabled))
            using (var sqlBulkCopy = ConvertToSqlBulkCopy(bulkCopy))
            {
                sqlBulkCopy.WriteToServer(dataReader);
            }
        }
    }
}
