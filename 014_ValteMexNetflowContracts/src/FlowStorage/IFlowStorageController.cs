/*
 * Declares a SQL Server data access contract that inherits two connection factories and adds
 * builders for text and stored procedure commands, plus ways to run them as non-query, reader,
 * scalar or DataTable.
 */
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Netflow.Contracts.FlowStorage
{
    public interface IFlowStorageController : IColumnStoreConnectionFactory, IFlowStorageConnectionFactory<SqlConnection>
    {
        SqlCommand GetTextCommand(string query);
        /// <summary>
        /// Overloads that take no connection leave choosing and opening the connection to the
        /// implementation.
        /// </summary>
        int ExecuteNonQuery(SqlCommand command);
        int ExecuteNonQuery(SqlCommand command, SqlConnection connection);
        int ExecuteNonQuery(SqlCommand command, SqlConnection connection, SqlTransaction tran);
        /// <summary>
        /// Provider-neutral form taking ADO.NET interfaces instead of SqlClient types.
        /// </summary>
        int ExecuteNonQuery(IDbCommand command, IDbConnection connection, IDbTransaction tran);
        IDataReader ExecuteReader(SqlCommand command);
        object ExecuteScalar(SqlCommand command);
        object ExecuteScalar(SqlCommand command, SqlConnection connection);
        object ExecuteScalar(SqlCommand command, SqlConnection connection, SqlTransaction tran);
        object ExecuteScalar(IDbCommand command, IDbConnection connection, IDbTransaction tran);
        DataTable ExecuteDataTable(SqlCommand command);
        DataTable ExecuteDataTable(SqlCommand command, SqlConnection connection);
        SqlCommand GetStoredProcCommand(string storedProcedureName);
    }
}
