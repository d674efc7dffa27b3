/*
 * Creates SQL Server connections and commands through DatabaseFunctions. It clears the stored
 * connection string when it names the Jet OLE DB provider, and again after one System.Data
 * argument failure, so a second attempt can read a fresh string.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    using ValteMex.Administration.Common.Wrappers;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.DataProviders.Exceptions;
    using ValteMex.Orion.Common;
    using ValteMex.Data.SQL;

    public class DatabaseHelperWrapper : IDatabaseHelperWrapper
    {
        private readonly ILogger logger;

        public DatabaseHelperWrapper(Func<Type, ILogger> loggerFactory)
        {
            this.logger = loggerFactory(this.GetType());
        }

        public IDbCommand CreateSqlCommand(string query, IDbConnection connection)
        {
            // The connection is cast to SqlConnection, so passing any other IDbConnection
            // implementation throws InvalidCastException.
            return new SqlCommand(query, (SqlConnection)connection);
        }

        public IDbConnection CreateConnectionWithRefreshAndRetry()
        {
            // A null connection string becomes empty, so the provider check below never sees null.
            var connectionString = DatabaseFunctions.ConnectionString ?? string.Empty;
            if (connectionString.IndexOf("Microsoft.Jet.OLEDB.4.0", 0, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                this.logger.Debug($"Given connection string is not valid. Clearing it to get latest one.");
                this.ClearConnectionString();
            }

            // With this value the loop makes at most two attempts: attempt 0 can clear and retry,
            // attempt 1 rethrows.
            const int maximumDatabaseConnectionTries = 1;
            for (var databaseConnectTryNumber = 0;
                 databaseConnectTryNumber < maximumDatabaseConnectionTries + 1;
                 databaseConnectTryNumber++)
            {
                try
                {
                    return this.CreateConnection();
                }
                catch (ArgumentException ex)
                {
                    // Only ArgumentException raised from System.Data on the first attempt leads to
                    // a retry; other sources, or a second failure, are rethrown unchanged.
                    if (databaseConnectTryNumber < maximumDatabaseConnectionTries
                        && string.Equals(ex.Source, "System.Data", StringComparison.Ordinal))
                    {
                        this.logger.Debug(
                            $"Attempt to create SQL connection failed. Clearing it connection string to get latest one.");
                        this.ClearConnectionString();
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            throw new InvalidConnectionStringException("Cannot get working connection string for database.");
        }

        private SqlConnection CreateConnection()
        {
            return DatabaseFunctions.CreateConnection();
        }

        /// <summary>
        /// Clears the connection string held by OrionConfiguration and resets the one in
        /// DatabaseFunctions before the next attempt.
        /// </summary>
        private void ClearConnectionString()
        {
            OrionConfiguration.ClearConnectionString();
            DatabaseFunctions.ResetConnectionString();
        }
    }
}
