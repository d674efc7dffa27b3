/*
 * Runs SQL in sync and async pairs, against either a connection the caller supplies or one opened
 * from the injected factory. Most entry points first wrap the connection in
 * DbConnectionOwnershipWrapper, which records whether this class opened it. They then delegate to
 * a private static helper that builds the command with PrepareCommand and adds parameters with
 * FillParameters. Owned connections are disposed when the call returns, except for readers: there
 * DbReaderWrapper takes over the wrapper and disposes the connection together with the reader.
 * Bulk inserts go through SqlBulkCopy instead of a command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Shared.Sql;

namespace ValteMex.Database.Shared.Helpers
{
    internal sealed class SqlHelper : ISqlHelper
    {
        /// <summary>
        /// Opens a new connection whenever a caller passes none, and supplies the SqlConnection
        /// that SqlBulkCopy needs.
        /// </summary>
        private readonly IConnectionFactory _connectionFactory;

        /// <summary>
        /// Assigned to every command built by PrepareCommand; in ADO.NET a CommandTimeout of 0
        /// means the command waits with no time limit.
        /// </summary>
        private const int SqlCommandTimeout = 0;

        public SqlHelper(IConnectionFactory connectionFactory)
        {
            _connectionFactory = Check.NotNull(connectionFactory, nameof(connectionFactory));
        }

        /// <summary>
        /// The returned reader owns the connection wrapper, so the caller must dispose the reader;
        /// for a connection this class opened, that disposal is what closes it. Calling Close on
        /// the reader without disposing it leaves an owned connection open.
        /// </summary>
        async Task<IDataReader> ISqlHelper.ExecuteReaderAsync(string sql, IDbConnection connection, IDbTransaction transaction, IEnumerable<KeyValuePair<string, object>> parameters, CommandType commandType, CancellationToken cancellation)
        {
            Check.NotNull(sql, nameof(sql));
            // No using here, because the connection has to outlive this method and is handed to
            // the reader wrapper; only a failed query disposes it here.
            var connectionWrapper = await WrapConnectionAsync(connection, cancellation).ConfigureAwait(false);
            try
            {
                var result = await ExecuteReaderAsync(connectionWrapper.Connection, sql, transaction, parameters, commandType, cancellation).ConfigureAwait(false);

                // From here the reader wrapper owns the connection wrapper; disposing it releases
                // the reader and then, if owned, the connection.
                return new DbReaderWrapper(connectionWrapper, result);
            }
            catch
            {
                // A caller-supplied connection is not closed here because the wrapper does not own
                // it; the original exception is then rethrown unchanged.
                connectionWrapper.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Same ownership hand-off as the async reader: the connection wrapper lives on inside the
        /// returned reader and is disposed here only if executing the query throws.
        /// </summary>
        IDataReader ISqlHelper.ExecuteReader(string sql, IDbConnection connection, IDbTransaction transaction, IEnumerable<KeyValuePair<string, object>> parameters, CommandType commandType)
        {
            Check.NotNull(sql, nameof(sql));
            var connectionWrapper = WrapConnection(connection);
            try
            {
                var result = ExecuteReader(connectionWrapper.Connection, sql, transaction, parameters, commandType);

                return new DbReaderWrapper(connectionWrapper, result);
            }
            catch
            {
                connectionWrapper.Dispose();
                throw;
            }
        }

        /// <summary>
        /// The wrapper is declared with using, so an owned connection is disposed after the scalar
        /// is read and converted; the conversion rules live in the private ExecuteScalarAsync.
        /// </summary>
        async Task<T> ISqlHelper.ExecuteScalarAsync<T>(string sql, IDbConnection connection, IDbTransaction transaction, IEnumerable<KeyValuePair<string, object>> parameters, CommandType commandType, CancellationToken cancellation)
        {
            Check.NotNull(sql, nameof(sql));
            using var connectionWrapper = await WrapConnectionAsync(connection, cancellation).ConfigureAwait(false);
            return await ExecuteScalarAsync<T>(connectionWrapper.Connection, sql, transaction, parameters, commandType, cancellation).ConfigureAwait(false);
        }

        T ISqlHelper.ExecuteScalar<T>(string sql, IDbConnection connection, IDbTransaction transaction, IEnumerable<KeyValuePair<string, object>> parameters, CommandType commandType)
        {
            Check.NotNull(sql, nameof(sql));
            using var connectionWrapper =  WrapConnection(connection);
            return ExecuteScalar<T>(connectionWrapper.Connection, sql, transaction, parameters, commandType);
        }

        /// <summary>
        /// Builds a detached SqlCommand for the ExecuteNonQuery overloads that take a command,
        /// which attach the connection and transaction later. Unlike PrepareCommand, it neither
        /// sets CommandTimeout nor calls Prepare, so provider defaults apply.
        /// </summary>
        public SqlCommand Prepare(string sql, CommandType commandType = CommandType.Text)
        {
            return new SqlCommand(sql)
            {
                CommandType = commandType
            };
        }

        /// <summary>
        /// Overwrites the command's Connection and Transaction on every call, so passing a null
        /// transaction clears any transaction set earlier. When no connection is passed, a fresh
        /// one is opened, used and disposed before returning, and the command still refers to that
        /// disposed connection afterwards.
        /// </summary>
        public int ExecuteNonQuery(IDbCommand command, IDbConnection connection = null, IDbTransaction transaction = null)
        {
            Check.NotNull(command, nameof(command));
            using var connectionWrapper = WrapConnection(connection);

            command.Connection = connectionWrapper.Connection;
            command.Transaction = transaction;

            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Opens an owned connection through the synchronous WrapConnection rather than
        /// WrapConnectionAsync. The method accepts no cancellation token and passes the default
        /// one.
        /// </summary>
        public async Task<int> ExecuteNonQueryAsync(IDbCommand command, IDbConnection connection = null, IDbTransaction transaction = null)
        {
            Check.NotNull(command, nameof(command));
            using var connectionWrapper = WrapConnection(connection);

            command.Connection = connectionWrapper.Connection;
            command.Transaction = transaction;

            return await command.ExecuteNonQueryAsync(default(CancellationToken)).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs text or stored-procedure SQL with optional parameters and returns the provider's
        /// affected-row count; an owned connection is disposed afterwards.
        /// </summary>
        async Task<int> ISqlHelper.ExecuteNonQueryAsync(string sql, IDbConnection connection, IDbTransaction transaction, IEnumerable<KeyValuePair<string, object>> parameters, CommandType commandType, CancellationToken cancellation)
        {
            Check.NotNull(sql, nameof(sql));
            using var connectionWrapper = await WrapConnectionAsync(connection, cancellation).ConfigureAwait(false);
            return await ExecuteNonQueryAsync(connectionWrapper.Connection, sql, transaction, parameters, commandType, cancellation).ConfigureAwait(false);
        }

        int ISqlHelper.ExecuteNonQuery(string sql, IDbConnection connection, IDbTransaction transaction, IEnumerable<KeyValuePair<string, object>> parameters, CommandType commandType)
        {
            Check.NotNull(sql, nameof(sql));
            using var connectionWrapper =WrapConnection(connection);
            return ExecuteNonQuery(connectionWrapper.Connection, sql, transaction, parameters, commandType);
        }

        /// <summary>
        /// Opens one connection when none is passed and disposes it after the existence query; the
        /// query itself is in the private static overload.
        /// </summary>
        async Task<bool> ISqlHelper.CheckIfTableExistsAsync(string tableName, IDbConnection connection, IDbTransaction transaction, CancellationToken cancellation)
        {
            Check.NotNull(tableName, nameof(tableName));
            using var connectionWrapper = await WrapConnectionAsync(connection, cancellation).ConfigureAwait(false);
            return await CheckIfTableExistsAsync(connectionWrapper.Connection, tableName, transaction, cancellation).ConfigureAwait(false);
        }

        bool ISqlHelper.CheckIfTableExists(string tableName, IDbConnection connection, IDbTransaction transaction)
        {
            Check.NotNull(tableName, nameof(tableName));
            using var connectionWrapper = WrapConnection(connection);
            return CheckIfTableExists(connectionWrapper.Connection, tableName, transaction);
        }

        /// <summary>
        /// The existence check and the create script run on the same wrapped connection and
        /// transaction, so an owned connection is opened only once for both. The script runs as
        /// plain text with no parameters, and only when the check returns false; an existing table
        /// is left as it is, whatever its columns.
        /// </summary>
        async Task ISqlHelper.CreateTableIfNotExistAsync(string tableName, string createCommand,
            IDbConnection connection, IDbTransaction transaction, CancellationToken cancellation)
        {
            Check.NotNull(createCommand, nameof(createCommand));
            Check.NotNull(tableName, nameof(tableName));

            using var connectionWrapper = await WrapConnectionAsync(connection, cancellation).ConfigureAwait(false);
            if (!await CheckIfTableExistsAsync(connectionWrapper.Connection, tableName, transaction, cancellation).ConfigureAwait(false))
            {
                await ExecuteNonQueryAsync(connectionWrapper.Connection, createCommand, transaction, null, CommandType.Text, cancellation).ConfigureAwait(false);
            }
        }

        void ISqlHelper.CreateTableIfNotExist(string tableName, string createCommand,
            IDbConnection connection, IDbTransaction transaction)
        {
            Check.NotNull(createCommand, nameof(createCommand));
            Check.NotNull(tableName, nameof(tableName));

            using var connectionWrapper = WrapConnection(connection);
            if (!CheckIfTableExists(connectionWrapper.Connection, tableName, transaction))
            {
                ExecuteNonQuery(connectionWrapper.Connection, createCommand, transaction, null, CommandType.Text);
            }
        }

        /// <summary>
        /// Copies rows into tableName with SqlBulkCopy and takes no transaction parameter.
        /// UseInternalTransaction makes SqlBulkCopy wrap each batch in its own transaction, and
        /// with the default BatchSize of 0 the whole copy is one batch. The bulkCopy using is
        /// declared after the connection wrapper, so the copier is disposed before the connection.
        /// </summary>
        async Task ISqlHelper.ExecuteBulkInsertAsync(string tableName, IReadOnlyList<string> columnNames, IEnumerable<IReadOnlyList<object>> data, bool fireTriggers, IDbConnection connection, CancellationToken cancellation)
        {
            Check.NotNull(tableName, nameof(tableName));
            Check.NotNull(data, nameof(data));
            Check.NotNull(columnNames, nameof(columnNames));

            var sqlBulkCopyOptions = SqlBulkCopyOptions.UseInternalTransaction;
            if (fireTriggers)
                sqlBulkCopyOptions |= SqlBulkCopyOptions.FireTriggers;

            using var connectionWrapper = await WrapConnectionAsync(connection, cancellation).ConfigureAwait(false);
            // SqlBulkCopy's constructor needs a SqlConnection, which the factory supplies for the
            // wrapped connection; the null argument means no external transaction.
            using var bulkCopy = new SqlBulkCopy(_connectionFactory.RetrieveSqlConnection(connectionWrapper.Connection), sqlBulkCopyOptions, null);
            var reader = new DataInsertorDataReader(columnNames, data);

            bulkCopy.DestinationTableName = tableName;
            var i = 0;
            foreach (string columnName in columnNames)
            {
                // Maps source ordinal to destination column by position. With columnNames ["Id",
                // "Name"], ordinal 0 goes to Id and ordinal 1 to Name, so every data row must list
                // its values in that same order.
                bulkCopy.ColumnMappings.Add(i++, columnName);
            }

            await bulkCopy.WriteToServerAsync(reader, cancellation).ConfigureAwait(false);
        }

        /// <summary>
        /// Synchronous counterpart of ExecuteBulkInsertAsync, with the same options, column mapping
        /// and disposal order.
        /// </summary>
        void ISqlHelper.ExecuteBulkInsert(string tableName, IReadOnlyList<string> columnNames, IEnumerable<IReadOnlyList<object>> data, bool fireTriggers, IDbConnection connection)
        {
            Check.NotNull(tableName, nameof(tableName));
            Check.NotNull(data, nameof(data));
            Check.NotNull(columnNames, nameof(columnNames));

            var sqlBulkCopyOptions = SqlBulkCopyOptions.UseInternalTransaction;
            if (fireTriggers)
                sqlBulkCopyOptions |= SqlBulkCopyOptions.FireTriggers;

            using var connectionWrapper = WrapConnection(connection);
            using var bulkCopy = new SqlBulkCopy(_connectionFactory.RetrieveSqlConnection(connectionWrapper.Connection), sqlBulkCopyOptions, null);
            var reader = new DataInsertorDataReader(columnNames, data);

            bulkCopy.DestinationTableName = tableName;
            var i = 0;
            foreach (string columnName in columnNames)
            {
                bulkCopy.ColumnMappings.Add(i++, columnName);
            }

            bulkCopy.WriteToServer(reader);
        }

        /// <summary>
        /// Adds one SqlParameter per pair in enumeration order, and a null sequence adds none.
        /// Duplicate keys are not detected here. The cast means cmd must be a SqlClient command;
        /// any other provider's parameter throws InvalidCastException.
        /// </summary>
        private static void FillParameters(IEnumerable<KeyValuePair<string, object>> parameters, IDbCommand cmd)
        {
            if (parameters == null)
            {
                return;
            }

            foreach (KeyValuePair<string, object> keyValuePair in parameters)
            {
                SqlParameter param = (SqlParameter) cmd.CreateParameter();
                param.ParameterName = keyValuePair.Key;
                // A SqlTableParameter becomes a table-valued parameter: its type is Structured,
                // the server type name comes from ParameterType, and its value is the DataTable
                // that Records builds on this read.
                if (keyValuePair.Value is SqlTableParameter table)
                {
                    param.SqlDbType = SqlDbType.Structured;
                    param.TypeName = table.ParameterType;
                    param.Value = table.Records;
                }
                else
                {
                    // Every other value, including null, is assigned as it is; null is not turned
                    // into DBNull.Value here.
                    param.Value = keyValuePair.Value;
                }
                

                cmd.Parameters.Add(param);
            }
        }

        /// <summary>
        /// Pairs a connection with a flag that says whether this class opened it. Because this is a
        /// struct, every copy carries the same flag and connection, so disposing any copy of an
        /// owned wrapper disposes the shared connection. A default instance has no connection, and
        /// its Dispose does nothing.
        /// </summary>
        private readonly struct DbConnectionOwnershipWrapper : IDisposable
        {
            private readonly bool _connectionOwned;
            
            public IDbConnection Connection { get; }


            public DbConnectionOwnershipWrapper(IDbConnection connection, bool connectionOwned)
            {
                Connection = connection;
                _connectionOwned = connectionOwned;
            }

            public void Dispose()
            {
                if (_connectionOwned)
                {
                    Connection?.Dispose();
                }

            }
        }

        /// <summary>
        /// Forwards every IDataRecord and IDataReader member to the inner reader and adds one
        /// behaviour: disposing it also disposes the connection wrapper.
        /// </summary>
        private class DbReaderWrapper : IDataReader, IDataRecord, IDisposable
        {
            private DbConnectionOwnershipWrapper _connection;
            private readonly IDataReader _dataReaderImplementation;

            public DbReaderWrapper(DbConnectionOwnershipWrapper connection, IDataReader dataReaderImplementation)
            {
                _connection = connection;
                _dataReaderImplementation = dataReaderImplementation;
            }
            void IDisposable.Dispose()
            {
                // The reader is disposed before the connection it reads from. Close, unlike
                // Dispose, closes only the inner reader.
                _dataReaderImplementation.Dispose();
                _connection.Dispose();
            }
            string IDataRecord.GetName(int i)
            {
                return _dataReaderImplementation.GetName(i);
            }

            string IDataRecord.GetDataTypeName(int i)
            {
                return _dataReaderImplementation.GetDataTypeName(i);
            }

            Type IDataRecord.GetFieldType(int i)
            {
                return _dataReaderImplementation.GetFieldType(i);
            }

            object IDataRecord.GetValue(int i)
            {
                return _dataReaderImplementation.GetValue(i);
            }

            int IDataRecord.GetValues(object[] values)
            {
                return _dataReaderImplementation.GetValues(values);
            }

            int IDataRecord.GetOrdinal(string name)
            {
                return _dataReaderImplementation.GetOrdinal(name);
            }

            bool IDataRecord.GetBoolean(int i)
            {
                return _dataReaderImplementation.GetBoolean(i);
            }

            byte IDataRecord.GetByte(int i)
            {
                return _dataReaderImplementation.GetByte(i);
            }

            long IDataRecord.GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
            {
                return _dataReaderImplementation.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
            }

            char IDataRecord.GetChar(int i)
            {
                return _dataReaderImplementation.GetChar(i);

            }

            long IDataRecord.GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
            {
                return _dataReaderImplementation.GetChars(i, fieldoffset, buffer, bufferoffset, length);

            }

            Guid IDataRecord.GetGuid(int i)
            {
                return _dataReaderImplementation.GetGuid(i);
            }

            short IDataRecord.GetInt16(int i)
            {
                return _dataReaderImplementation.GetInt16(i);
            }

            int IDataRecord.GetInt32(int i)
            {
                return _dataReaderImplementation.GetInt32(i);
            }

            long IDataRecord.GetInt64(int i)
            {
                return _dataReaderImplementation.GetInt64(i);
            }

            float IDataRecord.GetFloat(int i)
            {
                return _dataReaderImplementation.GetFloat(i);
            }

            double IDataRecord.GetDouble(int i)
            {
                return _dataReaderImplementation.GetDouble(i);
            }

            string IDataRecord.GetString(int i)
            {
                return _dataReaderImplementation.GetString(i);
            }

            decimal IDataRecord.GetDecimal(int i)
            {
                return _dataReaderImplementation.GetDecimal(i);
            }

            DateTime IDataRecord.GetDateTime(int i)
            {
                return _dataReaderImplementation.GetDateTime(i);
            }

            IDataReader IDataRecord.GetData(int i)
            {
                return _dataReaderImplementation.GetData(i);
            }

            bool IDataRecord.IsDBNull(int i)
            {
                return _dataReaderImplementation.IsDBNull(i);
            }

            int IDataRecord.FieldCount => _dataReaderImplementation.FieldCount;
            object IDataRecord.this[int i] => ((IDataRecord)_dataReaderImplementation)[i];
            object IDataRecord.this[string name] => ((IDataRecord)_dataReaderImplementation)[name];
            void IDataReader.Close()
            {
                _dataReaderImplementation.Close();
            }

            DataTable IDataReader.GetSchemaTable()
            {
                return _dataReaderImplementation.GetSchemaTable();
            }

            bool IDataReader.NextResult()
            {
                return _dataReaderImplementation.NextResult();
            }

            bool IDataReader.Read()
            {
                return _dataReaderImplementation.Read();
            }

            int IDataReader.Depth => _dataReaderImplementation.Depth;
            bool IDataReader.IsClosed => _dataReaderImplementation.IsClosed;
            int IDataReader.RecordsAffected => _dataReaderImplementation.RecordsAffected;
        }

        /// <summary>
        /// A null connection is replaced by a new one that the factory opens, marked as owned. Any
        /// other connection is used in whatever state it is in and marked as not owned, so it is
        /// never disposed here.
        /// </summary>
        private async Task<DbConnectionOwnershipWrapper> WrapConnectionAsync(IDbConnection connection, CancellationToken cancellation)
        {
            if (connection == null)
            {
                var connectionFromFactory = await _connectionFactory.CreateAndOpenAsync(cancellation).ConfigureAwait(false);
                return new DbConnectionOwnershipWrapper(connectionFromFactory, true);
            }

            return new DbConnectionOwnershipWrapper(connection, false);
        }

        /// <summary>
        /// Synchronous counterpart of WrapConnectionAsync, with the same ownership rule.
        /// </summary>
        private DbConnectionOwnershipWrapper WrapConnection(IDbConnection connection)
        {
            return connection switch
            {
                null => new DbConnectionOwnershipWrapper(_connectionFactory.CreateAndOpen(), true),
                _ => new DbConnectionOwnershipWrapper(connection, false)
            };
        }

        /// <summary>
        /// Builds a command on the caller's connection and transaction, with the given type and
        /// text and no time limit. Prepare is called here, before the callers add parameters
        /// through FillParameters.
        /// </summary>
        private static IDbCommand PrepareCommand(IDbConnection connection, string sql, IDbTransaction transaction, CommandType commandType)
        {
            var command = connection.CreateCommand();

            // With SqlClient, a connection that has a pending local transaction requires each
            // command to carry that transaction or execution fails, so it is set on every command.
            command.Transaction = transaction;
            command.CommandType = commandType;
            command.CommandText = sql;
            command.CommandTimeout = SqlCommandTimeout;
            command.Prepare();

            return command;
        }

        private static async Task<int> ExecuteNonQueryAsync(IDbConnection connection, string sql, IDbTransaction transaction, IEnumerable<KeyValuePair<string, object>> parameters, CommandType commandType, CancellationToken cancellation)
        {

            // The command is disposed when the method returns; the connection stays with the
            // caller.
            using var cmd = PrepareCommand(connection, sql, transaction, commandType);
            FillParameters(parameters, cmd);
            return await cmd.ExecuteNonQueryAsync(cancellation).ConfigureAwait(false);
        }

        private static int ExecuteNonQuery(IDbConnection connection, string sql, IDbTransaction transaction, IEnumerable<KeyValuePair<string, object>> parameters, CommandType commandType)
        {
            using var cmd = PrepareCommand(connection, sql, transaction, commandType);
            FillParameters(parameters, cmd);
            return cmd.ExecuteNonQuery();
        }

        private static async Task<IDataReader> ExecuteReaderAsync(IDbConnection connection, string sql, IDbTransaction transaction, IEnumerable<KeyValuePair<string, object>> parameters, CommandType commandType, CancellationToken cancellation)
        {
            using var cmd = PrepareCommand(connection, sql, transaction, commandType);
            FillParameters(parameters, cmd);
            return await cmd.ExecuteReaderAsync(cancellation).ConfigureAwait(false);
        }
        private static IDataReader ExecuteReader(IDbConnection connection, string sql, IDbTransaction transaction, IEnumerable<KeyValuePair<string, object>> parameters, CommandType commandType)
        {
            using var cmd = PrepareCommand(connection, sql, transaction, commandType);
            FillParameters(parameters, cmd);
            // The using disposes the command as this method returns, while the reader it produced
            // is passed back still open.
            return cmd.ExecuteReader();
        }

        private static async Task<bool> CheckIfTableExistsAsync(IDbConnection connection, string tableName, IDbTransaction transaction, CancellationToken cancellation)
        {
            // The table name is sent as the @tableName parameter, not spliced into the SQL text.
            // The scalar is converted to int, and any value above zero counts as existing: 1 gives
            // true and 0 gives false.
            return await ExecuteScalarAsync<int>(connection,
                SqlCommands.Internal.CheckTableExistence,
                transaction,
                new Dictionary<string, object>
                {
                    {"@tableName", tableName }
                },
                CommandType.Text,
                cancellation).ConfigureAwait(false) > 0;
        }

        private static bool CheckIfTableExists(IDbConnection connection, string tableName, IDbTransaction transaction)
        {
            return ExecuteScalar<int>(connection,
                SqlCommands.Internal.CheckTableExistence,
                transaction,
                new Dictionary<string, object>
                {
                    {"@tableName", tableName }
                },
                CommandType.Text) > 0;
        }

        private static async Task<T> ExecuteScalarAsync<T>(IDbConnection connection, string sql, IDbTransaction transaction, IEnumerable<KeyValuePair<string, object>> parameters, CommandType commandType, CancellationToken cancellation)
        {
            using var cmd = PrepareCommand(connection, sql, transaction, commandType);
            FillParameters(parameters, cmd);
            // Convert.ChangeType adapts the provider's type to T; for example, a long 3 becomes
            // int 3 when T is int. A query with no rows returns null, and a NULL column returns
            // DBNull.Value. For a value-type T, either one makes the conversion throw
            // InvalidCastException, while a reference-type T gets null back from a null result.
            return (T)Convert.ChangeType(await cmd.ExecuteScalarAsync(cancellation).ConfigureAwait(false), typeof(T));
        }

        private static T ExecuteScalar<T>(IDbConnection connection, string sql, IDbTransaction transaction, IEnumerable<KeyValuePair<string, object>> parameters, CommandType commandType)
        {
            using var cmd = PrepareCommand(connection, sql, transaction, commandType);
            FillParameters(parameters, cmd);
            // Same conversion and null rules as ExecuteScalarAsync.
            return (T)Convert.ChangeType(cmd.ExecuteScalar(), typeof(T));
        }
    }
}
