/*
 * Presents the managed connection and transaction adapters as plain IDbConnection and
 * IDbTransaction objects. Reads forward to the native objects, while lifecycle calls go through
 * the managed adapters. Closing or disposing the connection adapter disposes the managed
 * connection, Open only checks that it is usable, and beginning a transaction opens a managed
 * transaction and wraps it in a DbTransactionAdapter.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Database.Client.Implement
{
    [BehaviorAPI("DbConnectionAdapter")]
    [ExcludeFromCodeCoverage]
    public class DbConnectionAdapter<TDbConnection> : IDbConnection
        where TDbConnection : class, IDbConnection
    {
        protected readonly IConnection<TDbConnection> ManagedConnection;
        private TDbConnection NativeConnection => this.ManagedConnection.NativeConnection;

        public DbConnectionAdapter(IConnection<TDbConnection> managedConnection)
        {
            this.ManagedConnection = managedConnection ?? throw new ArgumentNullException(nameof(managedConnection));
        }

        #region IDbConnection
        /// <summary>
        /// The connection string is read-only through this adapter; setting it throws
        /// NotSupportedException.
        /// </summary>
        string IDbConnection.ConnectionString { get { return this.NativeConnection.ConnectionString; } set { throw new NotSupportedException($"set_{nameof(IDbConnection.ConnectionString)}"); } }
        int IDbConnection.ConnectionTimeout { get { return this.NativeConnection.ConnectionTimeout; } }
        string IDbConnection.Database { get { return this.NativeConnection.Database; } }
        ConnectionState IDbConnection.State { get { return this.NativeConnection.State; } }
        void IDbConnection.Close()
        {
            // Close disposes the managed connection instead of closing it, so the adapter cannot
            // be opened again afterwards.
            Dispose();
        }
        IDbTransaction IDbConnection.BeginTransaction()
        {
            // With a DatabaseConnection underneath, the zero default becomes its
            // DefaultIsolationLevel, RepeatableRead unless overridden.
            return this.BeginTransaction(default(IsolationLevel));
        }
        #endregion

        public virtual void Open()
        {
            // The managed connection is already open, so Open only asserts that it is still usable
            // and throws if it is not.
            this.ManagedConnection.AssertConnection();
        }

        public virtual void Dispose()
        {
            this.ManagedConnection.Dispose();
        }

        public virtual IDbTransaction BeginTransaction(IsolationLevel il = default)
        {
            return new DbTransactionAdapter<TDbConnection>(this.ManagedConnection.OpenTransaction(il));
        }
        public virtual void ChangeDatabase(string databaseName)
        {
            this.NativeConnection.ChangeDatabase(databaseName);
        }

        public virtual IDbCommand CreateCommand()
        {
            // The native command returned here is not attached by this adapter;
            // IConnection.ConnectCommand is what sets its connection, transaction and timeout.
            return NativeConnection.CreateCommand();
        }
    }

    [BehaviorAPI("DbTransactionAdapter")]
    [ExcludeFromCodeCoverage]
    public class DbTransactionAdapter<TDbConnection> : IDbTransaction
        where TDbConnection : class, IDbConnection
    {
        protected readonly ITransaction<TDbConnection> ManagedTransaction;
        private IDbTransaction NativeTransaction => this.ManagedTransaction.NativeTransaction;

        public DbTransactionAdapter(ITransaction<TDbConnection> managedTransaction)
        {
            this.ManagedTransaction = managedTransaction ?? throw new ArgumentNullException(nameof(managedTransaction));
        }

        public void Dispose()
        {
            this.ManagedTransaction.Dispose();
        }

        public void Commit()
        {
            // Commit maps to Complete, which on an InnerNestedTransaction only marks the scope
            // complete.
            this.ManagedTransaction.Complete();
        }

        public void Rollback()
        {
            this.ManagedTransaction.Rollback();
        }

        /// <summary>
        /// This returns the managed transaction's native connection, not a DbConnectionAdapter.
        /// </summary>
        public IDbConnection Connection => this.ManagedTransaction.NativeConnection;
        public IsolationLevel IsolationLevel => this.NativeTransaction.IsolationLevel;
    }
}
