/*
 * Declares the disposable proxy entry point, which adds PrepareTransaction to the three Prepare
 * methods of IFluentSqlClient. It also declares a factory whose overloads can take a RetryStrategy
 * and a SqlConnection factory, and a transaction type that runs a caller's action against an
 * IFluentSqlClient.
 */
using Microsoft.Practices.TransientFaultHandling;
using System;
using System.Data.SqlClient;

namespace ValteMex.Orion.FluentSqlClientProxy
{
    public interface IFluentSqlClientProxy : IDisposable
    {
        IFluentSqlClientCommand PrepareTextCommand(string commandText);

        IFluentSqlClientCommand PrepareStoredProcedureCommand(string storedProcedureName);

        IFluentSqlClientBulkCopy PrepareBulkCopy(string destinationTableName);

        IFluentSqlClientTransaction PrepareTransaction();
    }

    public interface IFluentSqlClientProxyFactory
    {
        IFluentSqlClientProxy Create();

        IFluentSqlClientProxy Create(RetryStrategy retryStrategy);

        IFluentSqlClientProxy Create(RetryStrategy retryStrategy, Func<SqlConnection> connectionFactoryMethod);
    }

    public interface IFluentSqlClientTransaction
    {
        void Execute(Action<IFluentSqlClient> action);
    }
}
