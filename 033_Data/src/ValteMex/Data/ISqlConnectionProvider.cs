/*
 * A connection string provider implementing this opens connections itself.
 */
using System.Data.SqlClient;

namespace ValteMex.Data
{
    public interface ISqlConnectionProvider
    {
        SqlConnection OpenSqlConnection();
    }
}
