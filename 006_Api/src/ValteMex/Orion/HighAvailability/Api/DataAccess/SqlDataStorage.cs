/*
 * Implements ISqlDataStorage by passing each call straight to the static SqlHelper; the DAL
 * default constructors create it, and callers can pass another implementation through the other
 * constructors instead.
 */
using System.Data;
using System.Data.SqlClient;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.HighAvailability.Api.DataAccess
{
    /// <summary>
    /// Members are explicit interface implementations, so they are reachable only through an
    /// ISqlDataStorage reference.
    /// </summary>
    public class SqlDataStorage : ISqlDataStorage
    {
        SqlCommand ISqlDataStorage.GetTextCommand(string commandText)
        {
            return SqlHelper.GetTextCommand(commandText);
        }

        IDataReader ISqlDataStorage.ExecuteReader(SqlCommand command)
        {
            return SqlHelper.ExecuteReader(command);
        }

        int ISqlDataStorage.ExecuteNonQuery(SqlCommand command)
        {
            return SqlHelper.ExecuteNonQuery(command);
        }

        object ISqlDataStorage.ExecuteScalar(SqlCommand command)
        {
            return SqlHelper.ExecuteScalar(command);
        }

        DataTable ISqlDataStorage.ExecuteDataTable(SqlCommand command)
        {
            return SqlHelper.ExecuteDataTable(command);
        }
    }
}
