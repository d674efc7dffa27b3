/*
 * Checks whether a SQL Server login may create databases and, if it may, saves it through
 * IDatabaseCredentialsProvider. Validate builds a connection string to the master database from
 * the request and gets a connection from CreateConnection. It then runs two single-value queries
 * in order and stops at the first that reports true. Only credentials that pass are stored; a
 * failing check returns false and stores nothing.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using ValteMex.Administration.CentralizedUpgrade.WebApi.Model;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Extensions;
using ValteMex.Orion.Common;
using ValteMex.Orion.Common.Models;
using ValteMex.Data.SQL;

namespace ValteMex.Administration.CentralizedUpgrade.WebApi
{
    public class DatabasePermissionsValidator : IDatabasePermissionsValidator
    {
        private readonly IDatabaseCredentialsProvider databaseCredentialsProvider;
        private readonly ILogger log;

        public DatabasePermissionsValidator(IDatabaseCredentialsProvider databaseCredentialsProvider, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(databaseCredentialsProvider, nameof(databaseCredentialsProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.databaseCredentialsProvider = databaseCredentialsProvider;
            this.log = loggerFactory(GetType());
        }

        public bool Validate(SqlCredentialsRequest request)
        {
            // COALESCE turns a NULL from IS_SRVROLEMEMBER into 0, so GetBoolean below never reads
            // a NULL from this query.
            const string isDbCreatorCommand = "SELECT CAST(COALESCE(IS_SRVROLEMEMBER('DBCreator'), 0) AS BIT)";
            // The IF form yields one bit: a NULL or 0 from HAS_PERMS_BY_NAME falls into the ELSE
            // branch and returns 0.
            const string hasCreateAnyDatabasePermissionCommand = "IF HAS_PERMS_BY_NAME(null, null, 'CREATE ANY DATABASE') = 1\r\n                SELECT CAST(1 AS BIT) ELSE SELECT CAST(0 AS BIT)";

            string connectionString = CreateConnectionString(request);
            // ExecuteReader is called on this connection without an explicit Open, so
            // CreateConnection must return it already open.
            using (var sqlConnection = CreateConnection(request.Username, request.Password, connectionString, request.IsWinAuth))
            {
                var isDbCreatorSqlCommand = new SqlCommand(isDbCreatorCommand, sqlConnection);
                var hasCreateAnyDatabasePermissionSqlCommand = new SqlCommand(hasCreateAnyDatabasePermissionCommand, sqlConnection);

                // Role membership is tried first; the permission query runs only when no row here
                // reported true.
                using (SqlDataReader isDbCreatorReader = isDbCreatorSqlCommand.ExecuteReader())
                {
                    while (isDbCreatorReader.Read())
                    {
                        if (isDbCreatorReader.GetBoolean(0))
                        {
                            this.log.Debug($"Chosen user {request.Username} has DBCreator role");
                            // Returning inside the using blocks still disposes the reader and the
                            // connection.
                            this.databaseCredentialsProvider.SetCredentials(request.Username, request.Password, request.IsWinAuth, request.Encrypt, request.TrustServerCertificate);
                            return true;
                        }
                    }
                }

                using (SqlDataReader hasPermissionReader = hasCreateAnyDatabasePermissionSqlCommand.ExecuteReader())
                {
                    while (hasPermissionReader.Read())
                    {
                        if (hasPermissionReader.GetBoolean(0))
                        {
                            this.log.Debug($"Chosen user {request.Username} has CREATE_ANY_DATABASE permission");
                            this.databaseCredentialsProvider.SetCredentials(request.Username, request.Password, request.IsWinAuth, request.Encrypt, request.TrustServerCertificate);
                            return true;
                        }
                    }
                }
            }

            // Reached when both queries read only false values or returned no rows.
            this.log.Debug($"Chosen user {request.Username} doesn't have any db creation permissions");
            return false;
        }

        private static SqlConnection CreateConnection(string login, string password, string connectionString, bool isWinAuth)
        {
            // With Windows authentication, the login and password are passed as a Credential
            // holding the password as a secure string. With SQL authentication they are already in
            // the connection string, so null is passed.
            Credential dbCredential =
                isWinAuth
                    ? new Credential
                    {
                        UserName = login,
                        Password = password.ConvertIntoSecureString()
                    }
                    : null;

            return DatabaseFunctions.CreateConnection(connectionString, dbCredential, false);
        }

        private static string CreateConnectionString(SqlCredentialsRequest request)
        {
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = request.Server,
                InitialCatalog = "master"
            };

            // For example, Windows authentication on server srv gives Data Source=srv;Initial
            // Catalog=master;Integrated Security=True, with no user or password in the string.
            if (request.IsWinAuth)
                builder.IntegratedSecurity = true;
            else
            {
                builder.UserID = request.Username;
                builder.Password = request.Password;
            }

            // TrustServerCertificate is copied only when encryption is requested; otherwise both
            // keep the builder defaults.
            if (request.Encrypt)
            {
                builder.Encrypt = true;
                builder.TrustServerCertificate = request.TrustServerCertificate;
            }

            // A semicolon is appended unless the builder output already ends with one, so the
            // example above ends in True;.
            return builder.ToString().EndsWith(";") ? builder.ToString() : builder.ToString() + ";";
        }
    }
}
