/*
 * Holds one connection and an optional transaction for a sequence of commands. Calls go in the
 * order Connect, then BeginTransaction if wanted, then CreateCommand, with Commit or Rollback when
 * a transaction was begun. Dispose releases both.
 */
using System;
using System.Data;
using ValteMex.Administration.Common.Wrappers;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders.SqlClient
{
    public sealed class UnitOfWork : IUnitOfWork
    {
        private readonly IDatabaseHelperWrapper databaseHelperWrapper;
        private IDbConnection connection;
        private IDbTransaction transaction;

        public UnitOfWork(IDatabaseHelperWrapper databaseHelperWrapper)
        {
            Require.NotNull(databaseHelperWrapper, "databaseHelperWrapper");

            this.databaseHelperWrapper = databaseHelperWrapper;
        }

        public IDbConnection Connection => this.connection;

        public IDbTransaction Transaction => this.transaction;

        public void Connect()
        {
            // A second Connect before Dispose throws, but Dispose clears the connection, so
            // connecting again after it is allowed.
            if (this.connection != null)
            {
                throw new InvalidOperationException("Cannot call Connect twice.");
            }

            this.connection = this.databaseHelperWrapper.CreateConnectionWithRefreshAndRetry();
        }

        public void BeginTransaction()
        {
            // Needs Connect first, because a null connection fails here with a null reference.
            this.transaction = this.connection.BeginTransaction();
        }

        public IDbCommand CreateCommand()
        {
            if (this.connection == null || this.connection.State != ConnectionState.Open)
            {
                throw new InvalidOperationException("There should be an open connection before calling CreateCommand.");
            }

            IDbCommand dbCommand = this.connection.CreateCommand();
            // Each command joins the current transaction, or no transaction if BeginTransaction
            // was never called.
            dbCommand.Transaction = this.transaction;
            return dbCommand;
        }

        public void Commit()
        {
            // Commit and Rollback need an earlier BeginTransaction, because the transaction field
            // is otherwise null.
            this.transaction.Commit();
        }

        public void Rollback()
        {
            this.transaction.Rollback();
        }

        public void Dispose()
        {
            // The transaction is released before its connection, and both fields are cleared so
            // that a repeated Dispose does nothing.
            this.transaction?.Dispose();
            this.transaction = null;

            this.connection?.Dispose();
            this.connection = null;
        }
    }
}
