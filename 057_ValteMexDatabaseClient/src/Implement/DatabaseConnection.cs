/*
 * Wraps one opened native connection and owns it: Dispose(true) disposes the connection, and the
 * NativeConnection getter throws ObjectDisposedException afterwards. Commands built from this
 * adapter are bound to its connection, and ConnectCommand attaches native commands to that
 * connection with no transaction and a default timeout when none is set. Transactions are begun on
 * the native connection with a normalized isolation level and wrapped in DatabaseTransaction
 * adapters, which in turn build and bind commands through this object's behavior interface.
 */
using System;
using System.Data;
using ValteMex.Database.Client.Behaviors;
using ValteMex.Database.Client.Implement;

namespace ValteMex.Database.Client.Implement
{
    [BehaviorAPI("DatabaseConnection")]
    public class DatabaseConnection<TDbConnection, TDbTransaction>
        : ConnectionBase, IConnectionBehavior<TDbConnection, TDbTransaction>
      where TDbConnection : class, IDbConnection
      where TDbTransaction : class, IDbTransaction
    {
        /// <summary>
        /// A null value marks the adapter as disposed; the field is volatile and is read once into
        /// a local, so a concurrent Dispose cannot make the getter return null after its check.
        /// </summary>
        private volatile TDbConnection _nativeConnection;

        public IDatabase<TDbConnection> Database { get; }

        public virtual TDbConnection NativeConnection
        {
            get
            {
                var connection = _nativeConnection;
                if (connection == null)
                    throw new ObjectDisposedException($"{this}");
                return connection;
            }
        }

        protected internal DatabaseConnection(IDatabase<TDbConnection> database, TDbConnection connection)
        {
            this.Database = database ?? throw new ArgumentNullException(nameof(database));
            this._nativeConnection = connection ?? throw new ArgumentNullException(nameof(connection));
        }

        #region ICommandBuilder
        IExecutableCommand ICommandBuilder.Command(DataCommand commandInfo)
        {
            return this.CreateCommand(this, commandInfo);
        }
        #endregion ICommandBuilder

        #region IConnection
        ITransaction IConnection.OpenTransaction(IsolationLevel isolationLevel)
        {
            return this.OpenTransaction(isolationLevel);
        }
        #endregion IConnection

        #region IConnectionBehavior<TDbConnection, TDbTransaction>
        TDbTransaction IConnectionBehavior<TDbConnection, TDbTransaction>.CreateTransaction(IsolationLevel isolationLevel)
        {
            return CreateTransaction(isolationLevel);
        }
        ITransaction<TDbConnection> IConnectionBehavior<TDbConnection, TDbTransaction>.CreateAdapter(TDbTransaction transaction)
        {
            return CreateAdapter(transaction);
        }
        #endregion IConnectionBehavior<TDbConnection, TDbTransaction>

        #region IConnectionBehavior
        IExecutableCommand IConnectionBehavior<TDbConnection>.CreateCommand(IConnection<TDbConnection> connection, DataCommand commandInfo)
        {
            // This rejects command creation for any connection whose native connection is not this
            // adapter's own; a DatabaseTransaction passes itself here and passes the check because
            // it reports this same native connection.
            if (!ReferenceEquals(connection.NativeConnection, this.NativeConnection))
                throw new InvalidOperationException("Unexpected Connection");

            return CreateCommand(connection, commandInfo);
        }
        #endregion IConnectionBehavior


        /// <summary>
        /// Sets the Connection &amp; CommandTimeout properties
        /// </summary>
        public virtual void ConnectCommand(IDbCommand command)
        {
            this.AssertConnection();

            // The transaction is cleared first so a reused command cannot keep a transaction from
            // earlier use; transaction adapters set it again after calling this method.
            command.Transaction = null;
            command.Connection = this.NativeConnection;
            // Example: a command timeout of 0 or less becomes DefaultCommandTimeoutSeconds, 120
            // unless overridden, while 30 stays 30.
            command.CommandTimeout = GetSupportedCommandTimeout(command.CommandTimeout);
        }

        public ITransaction<TDbConnection> OpenTransaction(IsolationLevel isolationLevel)
        {
            this.AssertConnection();
            // The native transaction is begun before it is wrapped; if CreateAdapter throws, the
            // catch disposes it so it is not left open on the connection.
            var inner = CreateTransaction(isolationLevel);

            try
            {
                return CreateAdapter(inner);
            }
            catch
            {
                using (inner)
                    throw;
            }
        }

        protected virtual IExecutableCommand CreateCommand(IConnection<TDbConnection> connection, DataCommand commandInfo)
        {
            return new ConnectionCommand<TDbConnection>(connection, commandInfo);
        }

        protected virtual TDbTransaction CreateTransaction(IsolationLevel isolationLevel)
        {
            var isolation = GetSupportedIsolation(isolationLevel);
            // Cast because BeginTransaction returns IDbTransaction, not the generic
            // transaction type.
            return (TDbTransaction)this.NativeConnection.BeginTransaction(isolation);
        }
        protected virtual ITransaction<TDbConnection> CreateAdapter(TDbTransaction transaction)
        {
            return new DatabaseTransaction<TDbConnection, TDbTransaction>(this, transaction);
        }

        protected virtual int DefaultCommandTimeoutSeconds => 120;
        protected virtual int GetSupportedCommandTimeout(int commandTimeoutSeconds)
            => commandTimeoutSeconds > 0 ? commandTimeoutSeconds : DefaultCommandTimeoutSeconds;

        protected virtual IsolationLevel DefaultIsolationLevel => IsolationLevel.RepeatableRead;
        /// <summary>
        /// Example: Snapshot passes through unchanged, Unspecified and the zero default both become
        /// DefaultIsolationLevel (RepeatableRead unless overridden), and any other value such as
        /// Chaos reaches the exception.
        /// </summary>
        public virtual IsolationLevel GetSupportedIsolation(IsolationLevel isolationLevel)
        {
            switch (isolationLevel)
            {
                case IsolationLevel.ReadUncommitted:
                case IsolationLevel.ReadCommitted:
                case IsolationLevel.RepeatableRead:
                case IsolationLevel.Serializable:
                case IsolationLevel.Snapshot:
                    return isolationLevel;

                case IsolationLevel.Unspecified:
                case default(IsolationLevel):
                    return DefaultIsolationLevel;
            }
            throw new ArgumentOutOfRangeException(nameof(isolationLevel), isolationLevel,
                $"Unsupported {nameof(IsolationLevel)} {isolationLevel:F}");
        }

        public virtual void AssertConnection()
        {
            this.ThrowIfDisposed();
            // Example: Closed (0) fails the first test and any state with the Broken flag (16)
            // fails the second, while Open (1), including Open combined with Executing or
            // Fetching, passes.
            if (NativeConnection.State <= ConnectionState.Closed
                || (NativeConnection.State & ConnectionState.Broken) != 0)
                throw new InvalidOperationException($"Invalid Connection.State ({NativeConnection.State:F})");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The field is cleared before the connection is disposed, so NativeConnection
                // already reports disposal while it runs, and the finally disposes the captured
                // connection.
                var connection = _nativeConnection;
                try
                {
                    _nativeConnection = null;
                }
                finally
                {
                    connection?.Dispose();
                }
            }
            else
            {
                // Without disposing, only the reference is dropped and the native connection is
                // not touched.
                _nativeConnection = null;
            }
        }

    }
}
