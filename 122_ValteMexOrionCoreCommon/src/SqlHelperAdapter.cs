/*
 * Implements ISqlHelper by forwarding each call unchanged to the static SqlHelper, so code written
 * against the interface can be given a different implementation. Connection, parameter and error
 * behaviour is whatever SqlHelper does.
 */
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common
{
    public class SqlHelperAdapter : ISqlHelper
    {
        public int ExecuteNonQuery(SqlCommand command)
        {
            return SqlHelper.ExecuteNonQuery(command);
        }

        public SqlCommand GetTextCommand(string sqlText)
        {
            return SqlHelper.GetTextCommand(sqlText);
        }

        public DataTable ExecuteDataTable(SqlCommand command)
        {
            // Each call passes a newly created DataTable for SqlHelper to fill, rather than
            // reusing one.
            return SqlHelper.ExecuteDataTable(command, new DataTable());
        }

        public IDataReader ExecuteReader(SqlCommand command)
        {
            return SqlHelper.ExecuteReader(command);
        }

        public object ExecuteScalar(SqlCommand command)
        {
            return SqlHelper.ExecuteScalar(command);
        }

        public bool ExecuteExistsParams(string sqlText, params SqlParameter[] parameters)
        {
            return SqlHelper.ExecuteExistsParams(sqlText, parameters);
        }
    }
}
