/*
 * Command that owns no connection: each execution opens a new connection from the database, runs
 * the stored command description through that connection's command builder and then releases the
 * connection. The non-query and scalar calls dispose the connection as soon as the result is
 * available. The reader calls wrap the connection and reader together in a DisposingReader, so the
 * connection stays open until that reader is disposed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Client.Internals;
using System.Data;

namespace ValteMex.Database.Client.Implement
{
    [BehaviorAPI("DatabaseCommand")]
    public class DatabaseCommand<TDbConnection> : IExecutableCommand
       where TDbConnection : class, IDbConnection
    {
        protected DataCommand CommandInfo { get; }
        protected IDatabase<TDbConnection> Database { get; }

        public DatabaseCommand(IDatabase<TDbConnection> database, DataCommand commandInfo)
        {
            this.Database = database ?? throw new ArgumentNullException(nameof(database));
            // Both arguments are checked here so that every execution can use them without null
            // checks.
            this.CommandInfo = commandInfo ?? throw new ArgumentNullException(nameof(commandInfo));
        }
        // primitive
        public virtual IDataReaderAsync ExecuteReader()
        {
            var connection = this.Database.OpenConnection();
            try
            {
                var reader = connection.Command(CommandInfo).ExecuteReader();
                // The DisposingReader takes ownership of the connection, so on success this method
                // leaves it open.
                return new DisposingReader(connection, reader);
            }
            catch
            {
                // If building or running the command throws, the new connection is disposed before
                // rethrowing, so a failed call leaves no connection behind.
                using (connection)
                    throw;
            }
        }
        public virtual async Task<IDataReaderAsync> ExecuteReaderAsync( CancellationToken cancelToken = default)
        {
            // These awaits do not use ConfigureAwait(false), unlike the provider-level commands,
            // so their continuations resume on any captured synchronization context.
            var connection = await this.Database.OpenConnectionAsync(cancelToken);
            try
            {
                var reader = await connection.Command(CommandInfo).ExecuteReaderAsync(cancelToken);
                return new DisposingReader(connection, reader);
            }
            catch
            {
                using (connection)
                    throw;
            }
        }
        public virtual IDataReaderAsync ExecuteSchemaReader()
        {
            var connection = this.Database.OpenConnection();
            try
            {
                var reader = connection.Command(CommandInfo).ExecuteSchemaReader();
                return new DisposingReader(connection, reader);
            }
            catch
            {
                using (connection)
                    throw;
            }
        }
        public virtual int ExecuteNonQuery()
        {
            // The connection can be disposed right after the call because the returned row count
            // does not refer to it.
            using (var connection = this.Database.OpenConnection())
                return connection.Command(CommandInfo).ExecuteNonQuery();
        }
        public virtual object ExecuteScalar()
        {
            using (var connection = this.Database.OpenConnection())
                return connection.Command(CommandInfo).ExecuteScalar();
        }
        public virtual async Task<int> ExecuteNonQueryAsync( CancellationToken cancelToken)
        {
            // The using block awaits the inner task before disposal, so the connection stays open
            // for the whole asynchronous execution.
            using (var connection = await this.Database.OpenConnectionAsync(cancelToken))
                return await connection.Command(CommandInfo).ExecuteNonQueryAsync(cancelToken);
        }
        public virtual async Task<object> ExecuteScalarAsync(CancellationToken cancelToken)
        {
            using (var connection = await this.Database.OpenConnectionAsync(cancelToken))
                return await connection.Command(CommandInfo).ExecuteScalarAsync(cancelToken);
        }
    }
}
