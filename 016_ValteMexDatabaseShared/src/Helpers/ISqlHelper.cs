/*
 * Defines how DAL classes run SQL Server work: checking for and creating tables, bulk inserts,
 * preparing commands, and executing non-query, reader and scalar statements. Nearly every
 * operation comes as a sync and async pair. The connection and transaction are optional, so a call
 * can stand alone or join a caller's transaction. Query parameters are passed as name/value pairs,
 * such as "@key" mapped to a string.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Shared.Models;
using ValteMex.Database.Shared.Sql;
using ValteMex.Logging;

namespace ValteMex.Database.Shared.Helpers
{
    internal interface ISqlHelper
    {
        Task<bool> CheckIfTableExistsAsync(string tableName, IDbConnection connection = null, IDbTransaction transaction = null, CancellationToken cancellation = default);
        bool CheckIfTableExists(string tableName, IDbConnection connection = null, IDbTransaction transaction = null);
        /// <summary>
        /// Takes the table name together with the full CREATE statement, the same pair a DAL
        /// exposes as TableName and CreateScript.
        /// </summary>
        Task CreateTableIfNotExistAsync(string tableName, string createCommand, IDbConnection connection = null, IDbTransaction transaction = null, CancellationToken cancellation = default);
        void CreateTableIfNotExist(string tableName, string createCommand, IDbConnection connection = null, IDbTransaction transaction = null);
        /// <summary>
        /// Rows are given as lists of objects next to a list of column names. Unlike the other
        /// members, this takes no transaction, only an optional connection, and triggers are not
        /// fired unless fireTriggers is true.
        /// </summary>
        Task ExecuteBulkInsertAsync(string tableName, IReadOnlyList<string> columnNames, IEnumerable<IReadOnlyList<object>> data, bool fireTriggers = false, IDbConnection connection = null, CancellationToken cancellation = default);
        void ExecuteBulkInsert(string tableName, IReadOnlyList<string> columnNames, IEnumerable<IReadOnlyList<object>> data, bool fireTriggers = false, IDbConnection connection = null);
        /// <summary>
        /// Returns a SqlClient command that can then be run through the IDbCommand overloads of
        /// ExecuteNonQuery below.
        /// </summary>
        SqlCommand Prepare(string sql, CommandType commandType = CommandType.Text);
        int ExecuteNonQuery(IDbCommand command, IDbConnection connection = null, IDbTransaction transaction = null);
        /// <summary>
        /// This command-based async overload has no cancellation token, unlike the string-based one
        /// that follows.
        /// </summary>
        Task<int> ExecuteNonQueryAsync(IDbCommand command, IDbConnection connection = null, IDbTransaction transaction = null);
        Task<int> ExecuteNonQueryAsync(string sql, IDbConnection connection = null, IDbTransaction transaction = null, IEnumerable<KeyValuePair<string, object>> parameters = null, CommandType commandType = CommandType.Text, CancellationToken cancellation = default);
        int ExecuteNonQuery(string sql, IDbConnection connection = null, IDbTransaction transaction = null, IEnumerable<KeyValuePair<string, object>> parameters = null, CommandType commandType = CommandType.Text);
        Task<System.Data.IDataReader> ExecuteReaderAsync(string sql, IDbConnection connection = null, IDbTransaction transaction = null, IEnumerable<KeyValuePair<string, object>> parameters = null, CommandType commandType = CommandType.Text, CancellationToken cancellation = default);
        System.Data.IDataReader ExecuteReader(string sql, IDbConnection connection = null, IDbTransaction transaction = null, IEnumerable<KeyValuePair<string, object>> parameters = null, CommandType commandType = CommandType.Text);
        /// <summary>
        /// The result is typed through T; DatabasePropertiesDal calls it with string for reads and
        /// bool for existence checks.
        /// </summary>
        Task<T> ExecuteScalarAsync<T>(string sql, IDbConnection connection = null, IDbTransaction transaction = null, IEnumerable<KeyValuePair<string, object>> parameters = null, CommandType commandType = CommandType.Text, CancellationToken cancellation = default);
        T ExecuteScalar<T>(string sql, IDbConnection connection = null, IDbTransaction transaction = null, IEnumerable<KeyValuePair<string, object>> parameters = null, CommandType commandType = CommandType.Text);
    }
}
