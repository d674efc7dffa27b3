/*
 * Wraps one data command and one open connection, and runs the command as a non-query, a scalar, a
 * data reader or a schema reader. Each execution creates a fresh native command from the
 * connection and passes it through InitializeCommand before running it. Readers come back wrapped
 * by CreateAdapter, and that wrapper takes over disposal of the command or other helper objects.
 * The async variants run the synchronous work on the calling thread through GetResult, which turns
 * a cancelled token or a thrown exception into a finished task.
 */
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Client.Internals;

namespace ValteMex.Database.Client.Implement
{
    [BehaviorAPI("ConnectionCommand")]
    public class ConnectionCommand<TDbConnection> : IExecutableCommand
        where TDbConnection : class, IDbConnection
    {
        protected DataCommand CommandInfo { get; }

        protected IConnection<TDbConnection> Connection { get; }

        protected internal ConnectionCommand(IConnection<TDbConnection> connection, DataCommand commandInfo)
        {
            Connection = connection ?? throw new ArgumentNullException("connection");
            CommandInfo = commandInfo ?? throw new ArgumentNullException("commandInfo");
        }

        protected CommandBehavior ValidBehavior()
        {
            return ValidateBehavior(CommandInfo.GetBehavior());
        }

        protected virtual CommandBehavior ValidateBehavior(CommandBehavior commandBehavior)
        {
            // Readers from this class must not close the connection they borrow, so any behavior
            // containing the CloseConnection flag is rejected; for example
            // SequentialAccess|CloseConnection throws, while SequentialAccess alone is returned
            // unchanged.
            if ((commandBehavior & CommandBehavior.CloseConnection) > 0)
            {
                // The F format writes the flag names of the behavior into the message.
                throw new InvalidOperationException(string.Format("{0}.{1:F} N/A", "CreateExecutor", commandBehavior));
            }

            return commandBehavior;
        }

        /// <summary>
        /// All three executors route through here, so an override changes how every command is set
        /// up; the command info is applied before the connection attaches the command.
        /// </summary>
        protected internal virtual void InitializeCommand(IDbCommand command)
        {
            CommandInfo.PrepareCommand(command);
            Connection.ConnectCommand(command);
        }

        /// <summary>
        /// The returned reader disposes the given object when it is closed (see
        /// DisposingReader.Close), which is how ownership of the command leaves ExecuteReader.
        /// </summary>
        protected virtual IDataReaderAsync CreateAdapter(IDisposable command, IDataReader reader)
        {
            return new DisposingReader(command, reader);
        }

        public virtual int ExecuteNonQuery()
        {
            // The command lives only for this call and is disposed when the row count is returned
            // or an exception escapes.
            using (var cmd = Connection.NativeConnection.CreateCommand())
            {
                InitializeCommand(cmd);
                return cmd.ExecuteNonQuery();
            }
        }

        public virtual object ExecuteScalar()
        {
            using (var cmd = Connection.NativeConnection.CreateCommand())
            {
                InitializeCommand(cmd);
                return cmd.ExecuteScalar();
            }
        }

        public virtual async Task<int> ExecuteNonQueryAsync(CancellationToken cancelToken)
        {
            // Runs synchronously before the task is returned; cancellation is only checked before
            // execution starts.
            return await GetResult(() => ExecuteNonQuery(), cancelToken).ConfigureAwait(false);
        }

        public virtual async Task<object> ExecuteScalarAsync(CancellationToken cancelToken)
        {
            return await GetResult(() => ExecuteScalar(), cancelToken).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Returns a reader over the rows of the result's schema table, not over the result rows
        /// themselves.
        /// </summary>
        public virtual IDataReaderAsync ExecuteSchemaReader()
        {
            var dataReader = ExecuteReader();

            DataTable schemaTable = null;
            DataTableReader schemaReader = null;
            try
            {
                schemaTable = dataReader.GetSchemaTable();

                if (schemaTable == null)
                {
                    // Thrown inside the try so the catch below still disposes the data reader.
                    throw new InvalidOperationException("GetSchemaTable is null");
                }

                schemaReader = schemaTable.CreateDataReader();
                // The tuple keeps the data reader and schema table alive until the returned reader
                // is closed, then disposes both.
                return CreateAdapter(new DisposingTuple(dataReader, schemaTable), schemaReader);
            }
            catch
            {
                // Stacked usings dispose whichever of the three objects were created; a null one
                // is skipped, and the bare throw keeps the original stack trace.
                using (dataReader)
                using (schemaTable)
                using (schemaReader)
                {
                    throw;
                }
            }
        }

        public virtual IDataReaderAsync ExecuteReader()
        {
            // Validated before creating the command, so a rejected behavior leaves nothing to
            // dispose.
            var behavior = ValidBehavior();
            var cmd = Connection.NativeConnection.CreateCommand();
            try
            {
                InitializeCommand(cmd);
                var reader = cmd.ExecuteReader(behavior);
                // On success the adapter owns the command; on failure the catch disposes it and
                // rethrows.
                return CreateAdapter(cmd, reader);
            }
            catch
            {
                using (cmd)
                {
                    throw;
                }
            }
        }

        public virtual async Task<IDataReaderAsync> ExecuteReaderAsync(CancellationToken cancelToken)
        {
            return await GetResult(() => ExecuteReader(), cancelToken).ConfigureAwait(false);
        }

        protected virtual Task<TResult> GetResult<TResult>(Func<TResult> getter, CancellationToken cancelToken)
        {
            Task<TResult> cancelled;

            if (GetCancelled(cancelToken, out cancelled))
            {
                return cancelled;
            }

            try
            {
                // Exceptions from the getter are stored in the returned task rather than thrown,
                // so callers see them only when awaiting.
                return Task.FromResult(getter());
            }
            catch (Exception ex)
            {
                var tcs = new TaskCompletionSource<TResult>();
                tcs.SetException(ex);

                return tcs.Task;
            }
        }

        /// <summary>
        /// Returns true with an already cancelled task when the token is signalled, otherwise false
        /// with a null task.
        /// </summary>
        protected bool GetCancelled<TResult>(CancellationToken cancelToken, out Task<TResult> cancelled)
        {
            if (cancelToken.IsCancellationRequested)
            {
                var tsc = new TaskCompletionSource<TResult>();
                tsc.SetCanceled();
                cancelled = tsc.Task;
                return true;
            }

            cancelled = null;
            return false;
        }
    }
}
