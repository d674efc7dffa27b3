/*
 * Wraps ADO.NET execution: build a text SqlCommand, then run it to get an int, a DataTable, a
 * reader or a scalar. ExecuteExistsParams runs parameterized text and answers true or false.
 */
using System.Data;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.Common
{
    public interface ISqlHelper
    {
        SqlCommand GetTextCommand(string sqlText);

        int ExecuteNonQuery(SqlCommand command);

        DataTable ExecuteDataTable(SqlCommand command);

        IDataReader ExecuteReader(SqlCommand command);

        object ExecuteScalar(SqlCommand command);

        bool ExecuteExistsParams(string sqlText, params SqlParameter[] parameters);
    }
}
