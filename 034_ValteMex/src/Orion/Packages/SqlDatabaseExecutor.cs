/*
 * Implements IDatabaseExecutor over a stored SqlConnection factory; instances come only from
 * Create, since the constructor is private.
 */
namespace ValteMex.Orion.Packages
{
    using System;
    using System.Data.SqlClient;
    using ValteMex.Packaging.Contract.PostActions.Database;

    public class SqlDatabaseExecutor : IDatabaseExecutor
    {
        private readonly Func<SqlConnection> ConnectionFactory;

        /// <summary>
        /// Returns the interface type, so callers depend on IDatabaseExecutor rather than this
        /// class.
        /// </summary>
        public static IDatabaseExecutor Create(Func<SqlConnection> connectionFactory)
        {
            return new SqlDatabaseExecutor(connectionFactory);
        }

        private SqlDatabaseExecutor(Func<SqlConnection> connectionFactory)
        {
            ConnectionFactory = connectionFactory;
        }

        public void ExecuteSQL(string text)
        {
        }

        public static Logging.Log log = new Logging.Log();
    }
}
