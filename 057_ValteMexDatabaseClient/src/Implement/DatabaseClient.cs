/*
 * Base database client that turns a connection context into opened, wrapped connections. Each open
 * creates a context, asks it for an unopened native connection, opens that connection through an
 * overridable hook and wraps it in a connection adapter. It disposes the context afterwards, and
 * disposes the native connection if opening or wrapping fails. The explicit IDatabase and
 * IDatabaseBehavior members forward to the protected virtual hooks, which lets OuterDatabase
 * delegate them to another client, and commands built on the client itself open their own
 * connection for each execution.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Client.Implement;
using System.Data;
using ValteMex.Database.Client.Behaviors;
using System.Diagnostics.CodeAnalysis;
using ValteMex.Database.Client.Internals;

namespace ValteMex.Database.Client.Implement
{
    /// <summary>
    /// Logical Domain
    /// </summary>
    [BehaviorAPI("DatabaseClient")]
    public abstract class DatabaseClient<TDbConnection> : IDatabase<TDbConnection>
                                                        , IDatabaseBehavior<TDbConnection>
                                                        , IDatabaseClient<TDbConnection>
       where TDbConnection: class, IDbConnection
    {
        #region IDatabase
        /// <summary>
        /// The untyped interface members forward to the typed public methods, so both paths share
        /// the same open and cleanup logic.
        /// </summary>
        IConnection IDatabase.OpenConnection()
        {
            return OpenConnection();
        }
        IConnectionOpen<IDbConnection> IDatabase.UnsafeOpenAsync(CancellationToken cancellationToken)
        {
            return UnsafeOpenAsync(cancellationToken);
        }
        #endregion // IDatabase

        #region IDatabaseBehavior
        IConnectionContext<TDbConnection> IDatabaseBehavior<TDbConnection>.CreateContext()
        {
            return CreateContext();
        }

        IConnection<TDbConnection> IDatabaseBehavior<TDbConnection>.CreateAdapter(TDbConnection connection)
        {
            return CreateAdapter(connection);
        }
        void IDatabaseBehavior<TDbConnection>.UnsafeOpenConnection(TDbConnection connection)
        {
            UnsafeOpenConnection(connection);
        }
        /// <summary>
        /// The interface's UnsafeOpenConnectionAsync maps onto ConnectionOpenAsync, so overriding
        /// ConnectionOpenAsync changes both direct and delegated asynchronous opens.
        /// </summary>
        Task IDatabaseBehavior<TDbConnection>.UnsafeOpenConnectionAsync(TDbConnection connection, CancellationToken cancel)
        {
            return ConnectionOpenAsync(connection, cancel);
        }
        #endregion // IDatabaseBehavior
        #region CommandBuilder
        IExecutableCommand ICommandBuilder.Command(DataCommand commandInfo)
        {
            return CreateCommand(commandInfo);
        }

        protected virtual IExecutableCommand CreateCommand(DataCommand commandInfo)
        {
            // Commands built on the client are not tied to any connection; DatabaseCommand opens a
            // fresh one through this client each time it executes.
            return new DatabaseCommand<TDbConnection>(this, commandInfo);
        }
        #endregion

        protected abstract IConnectionContext<TDbConnection> CreateContext();
        protected virtual IConnection<TDbConnection> CreateAdapter(TDbConnection connection)
        {
            return new DatabaseConnection<TDbConnection, IDbTransaction>(this, connection);
        }
        protected virtual void UnsafeOpenConnection(TDbConnection connection)
        {
            connection.Open();
        }
        /// <summary>
        /// The default runs the synchronous open on the calling thread and returns an already
        /// completed task without consulting the token; because the method is not async, an
        /// exception from Open is thrown directly rather than stored in the task.
        /// </summary>
        protected virtual Task ConnectionOpenAsync(TDbConnection connection, CancellationToken cancel)
        {
            UnsafeOpenConnection(connection);
            return Task.FromResult(true);
        }

        public IConnection<TDbConnection> OpenConnection()
        {
            // The context is disposed when this method returns, so the returned adapter outlives
            // the context that created its native connection.
            using (var context = this.CreateContext())
            {
                var connection = context.UnsafeCreateConnection();
                try
                {
                    UnsafeOpenConnection(connection);
                    return CreateAdapter(connection);
                }
                catch
                {
                    // If opening or wrapping throws, the native connection is disposed before the
                    // exception is rethrown; on success ownership passes to the returned adapter.
                    using (connection)
                        throw;
                }
            }
        }
        async Task<IConnection<TDbConnection>> UnsafeInternalOpenAsync(CancellationToken cancelToken)
        {
            using (var context = this.CreateContext())
            {
                IConnection<TDbConnection> adapter = null;
                var connection = context.UnsafeCreateConnection();
                try
                {
                    await ConnectionOpenAsync(connection, cancelToken)
                        .ConfigureAwait(false);
                    adapter = this.CreateAdapter(connection);
                }
                finally
                {
                    // adapter is still null whenever ConnectionOpenAsync or CreateAdapter threw,
                    // cancellation included, so the empty using block disposes the native
                    // connection only in that case.
                    if (adapter == null)
                        using (connection)
                        { }
                }
                return adapter;
            }
        }
        public IConnectionOpen<TDbConnection> UnsafeOpenAsync(CancellationToken cancellationToken)
        {
            // The open task is started here and handed to GetOpenAsyncResult; its failures travel
            // inside the task, so the catch only reacts to a failure while building the result
            // object.
            Task<IConnection<TDbConnection>> openTask = UnsafeInternalOpenAsync(cancellationToken);
            try
            {
                return this.GetOpenAsyncResult(openTask);
            }
            catch
            {
                using (openTask)
                using (openTask.Result)
                    throw;
            }
        }
        public TResult RunWithConnectionContext<TResult>(Func<IConnectionContext<TDbConnection>, TResult> callback)
        {
            // The context is disposed after the callback returns or throws, so the callback should
            // not keep a reference to it.
            using (var context = CreateContext())
                return callback(context);
        }

        /// <summary>
        /// Override point for the object that wraps the pending open task and is returned to
        /// callers.
        /// </summary>
        protected virtual IConnectionOpen<TDbConnection> GetOpenAsyncResult(Task<IConnection<TDbConnection>> openTask)
        {
            return new OpenAsyncResult<TDbConnection>(openTask);
        }
    }
}
