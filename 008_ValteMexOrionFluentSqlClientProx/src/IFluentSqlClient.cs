/*
 * Declares the fluent contracts for building SQL work. IFluentSqlClient starts a text command, a
 * stored procedure command or a bulk copy. The builder it returns gathers parameters or column
 * mappings and options through methods that return the builder type, so calls can be chained. The
 * chain ends in an Execute call that returns rows affected, a scalar, a reader or converted rows,
 * or that writes the rows for a bulk copy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.FluentSqlClientProxy
{
    public interface IFluentSqlClient
    {
        IFluentSqlClientCommand PrepareTextCommand(string commandText);
        IFluentSqlClientCommand PrepareStoredProcedureCommand(string storedProcedureName);
        IFluentSqlClientBulkCopy PrepareBulkCopy(string destinationTableName);
    }

    public interface IFluentSqlClientBulkCopy
    {
        string DestinationTableName { get; }

        /// <summary>
        /// SqlClient adds these mapping objects to each SqlBulkCopy it builds, in the order they
        /// are enumerated.
        /// </summary>
        IEnumerable<SqlBulkCopyColumnMapping> ColumnMappings { get; }

        SqlBulkCopyOptions Options { get; }

        IFluentSqlClientBulkCopy WithColumnMapping(SqlBulkCopyColumnMapping bulkCopyColumnMapping);

        IFluentSqlClientBulkCopy WithColumnMapping(string sourceColumn, string destinationColumn);

        IFluentSqlClientBulkCopy WithColumnMapping(int sourceColumnIndex, string destinationColumn);

        IFluentSqlClientBulkCopy WithColumnMapping(string sourceColumn, int destinationColumnIndex);

        IFluentSqlClientBulkCopy WithColumnMapping(int sourceColumnIndex, int destinationColumnIndex);

        IFluentSqlClientBulkCopy WithColumnMappingRange(IEnumerable<SqlBulkCopyColumnMapping> collection);

        IFluentSqlClientBulkCopy WithOptions(SqlBulkCopyOptions options);

        void Execute(DataRow[] dataRows);

        void Execute(DataTable dataTable);

        void Execute(IDataReader dataReader);
    }

    public interface IFluentSqlClientCommand
    {
        string CommandText { get; }

        CommandType CommandType { get; }

        /// <summary>
        /// SqlClient adds these same SqlParameter objects, not copies, to each SqlCommand it
        /// builds, and clears that collection again after each call.
        /// </summary>
        IEnumerable<SqlParameter> Parameters { get; }
        
        IFluentSqlClientCommand WithParameter(SqlParameter parameter);

        IFluentSqlClientCommand WithParameter(string name, object value);

        IFluentSqlClientCommand WithParameter(string name, DataTable value, string typeName);

        IFluentSqlClientCommand WithParameterRange(IEnumerable<SqlParameter> collection);

        int ExecuteNonQuery();

        object ExecuteScalar();

        /// <summary>
        /// In SqlClient's version, a DBNull result becomes null for reference and Nullable&lt;&gt;
        /// types and throws InvalidCastException for other value types.
        /// </summary>
        T ExecuteScalar<T>();

        IDataReader ExecuteReader();

        /// <summary>
        /// In SqlClient's version, convert is called once per row while the reader is on that row,
        /// and all results are collected before the reader is disposed.
        /// </summary>
        T[] ExecuteReader<T>(Func<IDataReader, T> convert);
    }
}
