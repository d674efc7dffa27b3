/*
 * Storage layer the DAL classes use to build text commands and run them as a reader, a scalar, a
 * row count or a DataTable.
 */
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.HighAvailability.Api.DataAccess
{
    public interface ISqlDataStorage
    {
        SqlCommand GetTextCommand(string commandText);
        IDataReader ExecuteReader(SqlCommand command);
        int ExecuteNonQuery(SqlCommand command);
        object ExecuteScalar(SqlCommand command);
        DataTable ExecuteDataTable(SqlCommand command);
    }
}
