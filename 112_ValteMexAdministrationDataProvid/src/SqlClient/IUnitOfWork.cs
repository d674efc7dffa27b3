/*
 * Wraps a disposable connection and transaction pair, with calls to connect, begin a transaction,
 * create commands, and commit or roll back.
 */
using System;
using System.Data;

namespace ValteMex.Administration.DataProviders.SqlClient
{
    public interface IUnitOfWork : IDisposable
    {
        IDbConnection Connection { get; }
        IDbTransaction Transaction { get; }

        void Connect();
        void BeginTransaction();
        IDbCommand CreateCommand();
        void Commit();
        void Rollback();
    }
}
