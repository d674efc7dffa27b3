/*
 * Stores string properties as key/value rows in a dedicated table, with SQL text taken from
 * SqlCommands.Internal and run through the ISqlHelper handed to DalBase. Get, Set and Exists come
 * in sync and async pairs with matching parameters, while Clear is sync only. Every method takes
 * an optional connection and transaction, so a call can run alone or join a caller's open unit of
 * work. Keys must be non-null, and null values and defaults are sent to the database as DBNull.
 */
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Shared.Helpers;
using ValteMex.Database.Shared.Sql;
using ValteMex.Logging;

namespace ValteMex.Database.Shared.DAL
{
    // ReSharper disable once InconsistentNaming
    internal sealed class DatabasePropertiesDal : DalBase
    {
        /// <summary>
        /// One static logger shared by all instances; it writes debug messages for writes,
        /// existence checks and clears, but not for reads.
        /// </summary>
        private static readonly Log _logger = new Log();

        public DatabasePropertiesDal(ISqlHelper sqlHelper) : base(sqlHelper)
        {
        }

        /// <summary>
        /// These overrides supply the table name and its creation SQL that the DalBase contract
        /// asks for.
        /// </summary>
        protected override string TableName => "dbm_DatabaseProperties";
        protected override string CreateScript => SqlCommands.Internal.DatabasePropertiesCreate;
        public async Task<string> GetAsync(
            string key, string defaultValue = null, IDbConnection connection = null, IDbTransaction transaction = null, CancellationToken cancellation = default)
        {
            // Fails before any database work when the key is null.
            Check.NotNull(key, nameof(key));
            var record =
                await SqlHelper.ExecuteScalarAsync<string>(
                    SqlCommands.Internal.DatabasePropertiesRead,
                    connection,
                    transaction,
                    new Dictionary<string, object> { ["@defaultValue"] = defaultValue ?? (object)System.DBNull.Value, ["@key"] = key },
                    cancellation: cancellation
                ).ConfigureAwait(false);
            return record;
        }

        /// <summary>
        /// Blocking twin of GetAsync with the same parameters and default handling, but it takes no
        /// cancellation token.
        /// </summary>
        public string Get(string key, string defaultValue = null, IDbConnection connection = null, IDbTransaction transaction = null)
        {
            Check.NotNull(key, nameof(key));
            var record = SqlHelper.ExecuteScalar<string>(
                SqlCommands.Internal.DatabasePropertiesRead,
                connection,
                transaction,
                new Dictionary<string, object> { ["@defaultValue"] = defaultValue ?? (object)System.DBNull.Value, ["@key"] = key }
            );
            return record;
        }

        /// <summary>
        /// Whether this inserts a new row or overwrites an existing one is up to the
        /// DatabasePropertiesWrite SQL. Passing null as the value stores SQL NULL rather than
        /// removing the key.
        /// </summary>
        public async Task SetAsync(string key, string value, IDbConnection connection = null, IDbTransaction transaction = null, CancellationToken cancellation = default)
        {
            Check.NotNull(key, nameof(key));
            // The debug message includes both the key and the value being written.
            _logger.Debug($"Updating DatabaseProperties: {key} => {value}");
            await SqlHelper.ExecuteNonQueryAsync(
                SqlCommands.Internal.DatabasePropertiesWrite,
                connection,
                transaction,
                new Dictionary<string, object> { ["@value"] = value ?? (object)System.DBNull.Value, ["@key"] = key },
                cancellation: cancellation
            ).ConfigureAwait(false);
        }

        /// <summary>
        /// Blocking twin of SetAsync; it logs the same message and passes the same parameters.
        /// </summary>
        public void Set(string key, string value, IDbConnection connection = null, IDbTransaction transaction = null)
        {
            Check.NotNull(key, nameof(key));
            _logger.Debug($"Updating DatabaseProperties: {key} => {value}");
            SqlHelper.ExecuteNonQuery(
                SqlCommands.Internal.DatabasePropertiesWrite,
                connection,
                transaction,
                new Dictionary<string, object> { ["@value"] = value ?? (object)System.DBNull.Value, ["@key"] = key }
            );
        }

        public bool Exists(string key, IDbConnection connection = null, IDbTransaction transaction = null)
        {
            Check.NotNull(key, nameof(key));
            // ExecuteScalar<bool> turns the single value returned by DatabasePropertiesExists into
            // the result, and the log line below runs only after the query has finished.
            var result = SqlHelper.ExecuteScalar<bool>(
                SqlCommands.Internal.DatabasePropertiesExists,
                connection,
                transaction,
                new Dictionary<string, object> { { "@key", key } }
            );
            _logger.Debug($"Checking existence of {key} in DatabaseProperties: {result}");
            return result;
        }

        /// <summary>
        /// Async twin of Exists; it logs the result the same way once the awaited query completes.
        /// </summary>
        public async Task<bool> ExistsAsync(
            string key, IDbConnection connection = null, IDbTransaction transaction = null, CancellationToken cancellation = default)
        {
            Check.NotNull(key, nameof(key));
            var result = await SqlHelper.ExecuteScalarAsync<bool>(
                SqlCommands.Internal.DatabasePropertiesExists,
                connection,
                transaction,
                new Dictionary<string, object> { { "@key", key } },
                cancellation: cancellation
            ).ConfigureAwait(false);
            _logger.Debug($"Checking existence of {key} in DatabaseProperties: {result}");
            return result;
        }

        /// <summary>
        /// Runs DatabasePropertiesClear with no parameters, so it targets the table as a whole
        /// rather than one key. There is no async counterpart.
        /// </summary>
        public void Clear(IDbConnection connection = null, IDbTransaction transaction = null)
        {
            _logger.Debug("Clearing DatabaseProperties");
            SqlHelper.ExecuteNonQuery(SqlCommands.Internal.DatabasePropertiesClear, connection, transaction);
        }
    }
}
