/*
 * Declares the executor that runs prepared commands and bulk copies on a connection. SqlClient
 * implements it; there, Commit ends any open transaction so the next call begins a new one.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.FluentSqlClientProxy
{
    public interface ISqlClient : IDisposable
    {
        int ExecuteNonQuery(IFluentSqlClientCommand command);
        object ExecuteScalar(IFluentSqlClientCommand command);
        T ExecuteScalar<T>(IFluentSqlClientCommand command);
        IDataReader ExecuteReader(IFluentSqlClientCommand command);
        T[] ExecuteReader<T>(IFluentSqlClientCommand command, Func<IDataReader, T> convert);

        void ExecuteBulkCopy(IFluentSqlClientBulkCopy bulkCopy, DataRow[] dataRows);
        void ExecuteBulkCopy(IFluentSqlClientBulkCopy bulkCopy, DataTable dataTable);
        void ExecuteBulkCopy(IFluentSqlClientBulkCopy bulkCopy, IDataReader dataReader);

        void Commit();
    }
}
