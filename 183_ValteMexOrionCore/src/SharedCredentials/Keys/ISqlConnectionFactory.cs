/*
 * Supplies SqlConnection objects. NullSqlConnectionFactory returns null, and KeyManager's
 * parameterless constructor uses it.
 */
using System;
using System.Data.SqlClient;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    [Obsolete("This api should not be used except in ConfigWizard")]
    public interface ISqlConnectionFactory
    {
        SqlConnection CreateConnection();
    }

    internal class NullSqlConnectionFactory : ISqlConnectionFactory
    {
        public SqlConnection CreateConnection()
        {
            return null;
        }
    }
}
