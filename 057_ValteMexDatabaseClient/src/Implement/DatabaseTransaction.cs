/*
 * Adapter over one native transaction on a connection adapter's native connection. It exposes that
 * same native connection and builds commands through the outer connection's behavior, passing
 * itself as the connection. It binds native commands by letting the outer connection attach them
 * and then setting the transaction. Opening a transaction on it begins no new native transaction
 * but returns an InnerNestedTransaction that shares this one. Complete and Rollback commit or roll
 * back the native transaction, and Dispose(true) disposes the transaction but not the connection.
 */
using System;
using System.Data;
using ValteMex.Database.Client.Behaviors;

namespace ValteMex.Database.Client.Implement
{
    [BehaviorAPI("DatabaseTransaction")]
    public class DatabaseTransaction<TDbConnection, TDbTransaction>
        : ConnectionBase, ITransaction<TDbConnection>
      where TDbConnection : class, IDbConnection
      where TDbTransaction : class, IDbTransaction
    {
        IDbTransaction ITransaction.NativeTransaction => this.NativeTransaction;

        #region ICommandBuilder
        IExecutableCommand ICommandBuilder.Command(DataCommand commandInfo)
        {
            // The outer connection's same-connection check passes because this adapter reports the
            // outer native connection.
            return this.OuterConnection.CreateCommand(this, commandInfo);
        }
        #endregion


        #region IConnection
        // apply native operations without closing/disposing of connection
        TDbConnection IConnection<TDbConnection>.NativeConnection => this.OuterConnection.NativeConnection;

        ITransaction IConnection.OpenTransaction(IsolationLevel isolationLevel)
        {
            return this.OpenTransaction(isolationLevel);
        }
        #endregion

        protected TDbTransaction NativeTransaction { get; private set; }
        protected IConnectionBehavior<TDbConnection, TDbTransaction> OuterConnection { get; }

        protected internal DatabaseTransaction(
            IConnectionBehavior<TDbConnection, TDbTransaction> connection, TDbTransaction transaction)
        {
            this.OuterConnection = connection ?? throw new ArgumentNullException(nameof(connection));
            this.NativeTransaction = transaction ?? throw new ArgumentNullException(nameof(transaction));
        }

        protected virtual TDbTransaction CreateTransaction(IsolationLevel isolationLevel)
        {
            this.AssertConnection();
            // After the checks, the existing native transaction is returned, so every nested scope
            // shares it.
            return this.NativeTransaction;
        }

        protected virtual ITransaction<TDbConnection> CreateAdapter(TDbTransaction transaction)
        {
            return new InnerNestedTransaction<TDbConnection, TDbTransaction>(this.OuterConnection, this, transaction);
        }

        public virtual void AssertConnection()
        {
            this.ThrowIfDisposed();
            // A native transaction whose Connection is null is rejected as no longer attached to a
            // connection.
            if (NativeTransaction.Connection == null)
                throw new InvalidOperationException($"Dissociated Transaction ({this})");
            this.OuterConnection.AssertConnection();
        }
        public virtual ITransaction<TDbConnection> OpenTransaction(IsolationLevel isolationLevel)
        {
            return CreateAdapter(CreateTransaction(isolationLevel));
        }
        /// <summary>
        /// Sets the Connection, Transaction, CommandTimeout * properties
        /// </summary>
        public virtual void ConnectCommand(IDbCommand nativeCommand)
        {
            this.AssertConnection();
            var transaction = (IDbTransaction)NativeTransaction;
            if (!ReferenceEquals(transaction.Connection, OuterConnection.NativeConnection)) // paranoid
                throw new InvalidOperationException("Invalid Transaction");
            // Order matters: the outer ConnectCommand clears the command's transaction and sets
            // its connection, so the transaction has to be assigned after it.
            OuterConnection.ConnectCommand(nativeCommand);
            // This confirms that the outer connection attached the command to the same native
            // connection the transaction belongs to before linking the two.
            if (!ReferenceEquals(transaction.Connection, nativeCommand.Connection))
                throw new InvalidOperationException("Invalid Connection");
            nativeCommand.Transaction = transaction;
        }
        public virtual void Complete()
        {
            this.ThrowIfDisposed();
            try
            {
                // An ArgumentException from the provider is rethrown as an
                // InvalidOperationException that wraps it; every other exception passes through
                // unchanged.
                NativeTransaction.Commit();
            }
            catch(ArgumentException x)
            {
                throw new InvalidOperationException("Commit Transaction", x);
            }
        }
        public virtual void Rollback()
        {
            this.ThrowIfDisposed();
            try
            {
                NativeTransaction.Rollback();
            }
            catch (ArgumentException x)
            {
                throw new InvalidOperationException("Rollback Transaction", x);
            }
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // The base disposal runs first, and the native transaction is disposed only on the
            // disposing path; the connection is left to its own adapter.
            if (disposing) this.NativeTransaction.Dispose();
        }
    }
}
