/*
 * Executes a command description on a connection's native DbConnection by creating a new native
 * command for each call, letting the inherited InitializeCommand configure it, and then running
 * the provider's asynchronous execute method. The non-query and scalar calls own the native
 * command only for the length of the call and dispose it once the awaited result arrives. The
 * reader call instead hands both the native command and the reader to CreateAdapter, so on success
 * their lifetime passes to the returned object.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Client.Behaviors;
using ValteMex.Database.Client.Implement;

namespace ValteMex.Database.Client.Common
{
    /// <summary>
    /// N.B. subclasses are required to add [BehaviorAPI] type descriptor
    /// </summary>
    [BehaviorAPI("CommonCommand")]
    public class CommonCommand<TDbConnection> : ConnectionCommand<TDbConnection>
        where TDbConnection : DbConnection
    {
        protected internal CommonCommand(IConnection<TDbConnection> connection, DataCommand commandInfo)
            : base(connection, commandInfo)
        { }

        #region IDatabaseCommand
        public override async Task<int> ExecuteNonQueryAsync(CancellationToken cancelToken)
        {
            using (var command = this.Connection.NativeConnection.CreateCommand())
            {
                this.InitializeCommand(command);
                return await command.ExecuteNonQueryAsync(cancelToken).ConfigureAwait(false);
            }
        }
        public override async Task<object> ExecuteScalarAsync(CancellationToken cancelToken)
        {
            using (var command = this.Connection.NativeConnection.CreateCommand())
            {
                this.InitializeCommand(command);
                return await command.ExecuteScalarAsync(cancelToken).ConfigureAwait(false);
            }
        }

        public override async Task<IDataReaderAsync> ExecuteReaderAsync( CancellationToken cancelToken)
        {
            DbDataReader dataReader = null;
            // The behavior is computed before any native command exists, so a failure in
            // ValidBehavior leaves nothing to dispose.
            CommandBehavior behavior = ValidBehavior();
            var command = this.Connection.NativeConnection.CreateCommand();
            try
            {
                this.InitializeCommand(command);
                dataReader = await command.ExecuteReaderAsync(behavior, cancelToken).ConfigureAwait(false);
                return this.CreateAdapter(command, dataReader);
            }
            catch
            {
                // On failure the command and any reader are disposed before the exception is
                // rethrown; dataReader is still null if execution itself threw, and a using
                // statement on null simply skips disposal.
                using (command)
                using (dataReader)
                    throw;
            }
        }
        #endregion // IDatabaseCommand
    }
}
