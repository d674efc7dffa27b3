/*
 * Opens SqlConnection instances from the connection string held in the settings, either
 * synchronously or asynchronously. The members are explicit interface implementations, so they are
 * reachable only through IConnectionFactory. Any failure while opening is logged with the full
 * exception and rethrown. The caller owns each returned open connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Shared.Helpers;
using ValteMex.Database.Shared.Models;
using ValteMex.Logging;

namespace ValteMex.Database.Shared
{
    internal class SqlConnectionFactory : IConnectionFactory
    {
        private static readonly Log _logger = new Log();
        private readonly DatabaseConnectionSettings _databaseConnectionSettings;

        public SqlConnectionFactory(DatabaseConnectionSettings databaseConnectionSettings)
        {
            _databaseConnectionSettings = databaseConnectionSettings;
        }

        async Task<IDbConnection> IConnectionFactory.CreateAndOpenAsync(CancellationToken cancellation)
        {
            try
            {
                var connection = new SqlConnection(_databaseConnectionSettings.ConnectionString);
                await connection.OpenAsync(cancellation).ConfigureAwait(false);
                return connection;
            }
            catch (Exception ex)
            {
                _logger.Error($"Error while opening connection. {ex}");
                // A bare throw keeps the original exception and its stack trace after logging.
                throw;
            }
        }

        IDbConnection IConnectionFactory.CreateAndOpen()
        {
            try
            {
                var connection = new SqlConnection(_databaseConnectionSettings.ConnectionString);
                connection.Open();

                return connection;
            }
            catch (Exception ex)
            {
                _logger.Error($"Error while opening connection. {ex}");
                throw;
            }
        }


        SqlConnection IConnectionFactory.RetrieveSqlConnection(IDbConnection connection)
        {
            // A plain cast, so it works only for connections that really are SqlConnection, such
            // as those this factory creates; any other IDbConnection throws InvalidCastException.
            return (SqlConnection)connection;
        }
    }
}
