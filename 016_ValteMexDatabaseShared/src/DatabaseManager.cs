/*
 * Creates, checks and drops SQL Server databases by name. Each public operation gets its own open
 * connection from the injected IConnectionFactory, runs one script on it, and disposes that
 * connection before returning. The first two constructors chain down to the third: a connection
 * string is wrapped in DatabaseConnectionSettings, which is wrapped in a SqlConnectionFactory.
 * CreateDatabase first calls DatabaseExists and, if needed, DropDatabase, so a single create may
 * open up to three connections one after another.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Database.Shared.Models;
using ValteMex.Logging;

namespace ValteMex.Database.Shared
{
    public class DatabaseManager : IDatabaseManager
    {
        private readonly IConnectionFactory _connectionFactory;
        private static readonly Log Log = new Log();

        /// <summary>
        /// The chained constructor runs before this body, so the settings object and factory are
        /// already built when this null check executes.
        /// </summary>
        public DatabaseManager(string connectionString) :this(new DatabaseConnectionSettings(connectionString))
        {
            Check.NotNull(connectionString, nameof(connectionString));
        }

        public DatabaseManager(DatabaseConnectionSettings connectionSettings) :this(new SqlConnectionFactory(connectionSettings))
        {
            Check.NotNull(connectionSettings, nameof(connectionSettings));
        }

        public DatabaseManager(IConnectionFactory connectionFactory)
        {
            Check.NotNull(connectionFactory, nameof(connectionFactory));
            _connectionFactory = connectionFactory;
        }

        /// <summary>
        /// The factory opens the connection and RetrieveSqlConnection casts it to SqlConnection;
        /// the caller owns the result and must dispose it, which every caller here does with using.
        /// </summary>
        private SqlConnection CreateConnection()
        {
            var connection = _connectionFactory.CreateAndOpen();
            var sqlConnection = _connectionFactory.RetrieveSqlConnection(connection);
            return sqlConnection;
        }

        public bool DatabaseExists(string databaseName)
        {
            Check.NotNull(databaseName, nameof(databaseName));
            using var conn = CreateConnection();
            {
                const string selectScript = "SELECT db_id(@dbName)";
                using (SqlCommand cmd = new SqlCommand(selectScript, conn))
                {
                    cmd.Parameters.AddWithValue("@dbName", databaseName);
                    // db_id returns NULL when no database has that name, and ExecuteScalar
                    // surfaces that as DBNull.Value, so a missing database gives false; the name
                    // goes in as a parameter, not into the script text.
                    return cmd.ExecuteScalar() != DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Creates a new database in the specified database server, dropping an existing one with the same name first.
        /// </summary>
        /// <returns>New connection string with the desired data base name </returns>
        public string CreateDatabase(string databaseName)
        {
            Check.NotNull(databaseName, nameof(databaseName));
            if (DatabaseExists(databaseName))
            {
                DropDatabase(databaseName);
            }

            var builder = new SqlCommandBuilder();
            // QuoteIdentifier wraps the name in brackets and doubles any closing bracket, so "a]b"
            // becomes "[a]]b]" and the whole name stays one identifier inside the concatenated
            // script.
            var quotedIdentifier = builder.QuoteIdentifier(databaseName);
            Log.Info($"Creating database \"{quotedIdentifier}\"");
            // AUTO_CLOSE OFF keeps the new database open after its last user disconnects.
            var createScript = "\r\nCREATE DATABASE " + quotedIdentifier + "\r\nALTER DATABASE " + quotedIdentifier + " SET AUTO_CLOSE OFF";
            using var conn = CreateConnection();
            {

                using var cmd = new SqlCommand(createScript, conn);
                cmd.ExecuteNonQuery();
                // The result is the server connection's own string with only InitialCatalog
                // swapped for the new database name.
                var testDbConnectionString = new SqlConnectionStringBuilder(conn.ConnectionString)
                {
                    InitialCatalog = databaseName
                };
                return testDbConnectionString.ToString();
            }
        }

        /// <summary>
        /// Drops a database in the specified database server.
        /// </summary>
        public void DropDatabase(string databaseName)
        {
            Check.NotNull(databaseName, nameof(databaseName));
            var builder = new SqlCommandBuilder();
            var quotedIdentifier = builder.QuoteIdentifier(databaseName);
            Log.Info($"Dropping database \"{databaseName}\"");
            // USE [master] moves this session off the target, and SINGLE_USER WITH ROLLBACK
            // IMMEDIATE rolls back and disconnects other sessions, so DROP DATABASE is not blocked
            // by open connections to it.
            var dropScript = "\r\nUSE [master]\r\nALTER DATABASE " + quotedIdentifier + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE\r\nDROP DATABASE " + quotedIdentifier;
            using var conn = CreateConnection();
            {

                using var cmd = new SqlCommand(dropScript, conn);
                {
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
