/*
 * Adds transaction-aware ExecuteNonQuery and ExecuteReader to SqlHelperAdapter by forwarding
 * directly to SqlHelper with the caller's command, connection and transaction. It creates no
 * connection itself.
 */
namespace ValteMex.Orion.LogMgmt.Common.Storage
{
    using System.Data;
    using System.Data.SqlClient;
    using Orion.Common;
    using Orion.Core.Common;
    using ValteMex.Data.SQL;

    public class LogSqlHelperAdapter : SqlHelperAdapter, ILogSqlHelper
    {
        public int ExecuteNonQuery(SqlCommand command, SqlConnection connection, SqlTransaction transaction)
            => SqlHelper.ExecuteNonQuery(command, connection, transaction);

        public IDataReader ExecuteReader(SqlCommand command, SqlConnection connection, SqlTransaction transaction)
            => SqlHelper.ExecuteReader(command, connection, transaction);
    }
}
