using System.Data.SqlClient;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    /// <summary>
    /// implementation of ISqlConnectionFactory which does not create connections at all, for use when no real connection is required
    /// </summary>
    internal class NullSqlConnectionFactory : ISqlConnectionFactory
    {
        /// <summary>
        /// Returns null, so any code that actually needs a database connection through this factory
        /// gets no connection.
        /// </summary>
        public SqlConnection CreateConnection()
        {
            return null;
        }
    }
}
