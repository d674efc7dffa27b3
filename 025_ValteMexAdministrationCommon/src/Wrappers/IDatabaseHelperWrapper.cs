/*
 * Declares creating a database connection with refresh and retry, and creating a command for a
 * query on that connection.
 */
using System.Data;

namespace ValteMex.Administration.Common.Wrappers
{
    public interface IDatabaseHelperWrapper
    {
        IDbConnection CreateConnectionWithRefreshAndRetry();
        IDbCommand CreateSqlCommand(string query, IDbConnection connection);
    }
}
