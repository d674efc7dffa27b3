/*
 * Runs SQL commands against the log database and takes a fresh connection from the injected
 * factory for every call. Synchronous methods delegate to SqlHelper. The async ones attach the
 * connection themselves, log the SQL, time the execution and warn when it exceeds
 * SqlHelper.LongRunningQueryTime. Scalar, non-query and table calls dispose the connection before
 * returning. Reader calls instead hand it to the reader through CommandBehavior.CloseConnection. A
 * lazily built Default instance wires the file-based connection string storage to
 * LogConnectionFactory.
 */
namespace ValteMex.Orion.LogMgmt.Common.Storage
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Threading.Tasks;
    using Orion.Common;
    using ValteMex.Data.SQL;
    using ValteMex.Logging;

	public class LogStorageController : ILogStorageController
	{
        private readonly ISqlConnectionFactory sqlConnectionFactory;

		public LogStorageController(ISqlConnectionFactory sqlConnectionFactory)
        {
            this.sqlConnectionFactory = sqlConnectionFactory ?? throw new ArgumentNullException(nameof(sqlConnectionFactory));
        }

        private static readonly Log Log = new Log();

		/// <summary>
		/// Built on the first access to Default in Lazy's default thread-safe mode, so all callers
		/// share one controller and one factory. If the connection string cannot be read, the
		/// factory constructor throws here, and Lazy caches that exception for later accesses.
		/// </summary>
		private static Lazy<ILogStorageController> lazy = new Lazy<ILogStorageController>(() =>
		{
			var css = new LogConnectionStringProvider(new LogConnectionStringStorage());
			return new LogStorageController(new LogConnectionFactory(css));
		});

		public static ILogStorageController Default => lazy.Value;

		public SqlConnection CreateConnection() => this.sqlConnectionFactory.CreateConnection();

		public DataTable ExecuteDataTable(SqlCommand command)
		{
			using (SqlConnection conn = this.CreateConnection())
			{
				return SqlHelper.ExecuteDataTable(command, conn, null);
			}
		}
		public bool ExecuteExistsParams(string sqlText, params SqlParameter[] parameters)
		{
			return SqlHelper.ExecuteExistsParams(sqlText, parameters);
		}

		public int ExecuteNonQuery(SqlCommand command)
		{
			using (SqlConnection conn = this.CreateConnection())
			{
				return SqlHelper.ExecuteNonQuery(command, conn);
			}
		}

		public int ExecuteNonQuery(SqlCommand command, Action<SqlConnection> connectionModifier)
		{
			using (SqlConnection conn = this.CreateConnection())
			{
				// The modifier runs on the new connection before SqlHelper executes the command,
				// and a null modifier is skipped.
				connectionModifier?.Invoke(conn);
				return SqlHelper.ExecuteNonQuery(command, conn);
			}
		}

		public async Task<int> ExecuteNonQueryAsync(SqlCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			// Both the connection and the passed-in command are disposed once the await completes,
			// so callers must not reuse the command.
			using (SqlConnection conn = this.CreateConnection())
			using (command)
			{
				command.Connection = conn;
				SqlLogging.LogSql(command);

				var stopwatch = Stopwatch.StartNew();
				var ret = await command.ExecuteNonQueryAsync().ConfigureAwait(false);

				LogLongRunningQuery(stopwatch, command);

				return ret;
			}
		}

		public IDataReader ExecuteReader(SqlCommand command)
		{
			// The reader owns the connection and closes it when the reader is closed; the caller
			// must dispose the reader. A query that fails disposes the connection here.
			var conn = this.CreateConnection();
			try
			{
				return SqlHelper.ExecuteReader(command, conn, null, CommandBehavior.CloseConnection);
			}
			catch
			{
				conn.Dispose();
				throw;
			}
		}

		public async Task<DbDataReader> ExecuteReaderAsync(SqlCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			// The connection is not in a using, because the returned reader owns it; if
			// ExecuteReaderAsync throws, the catch below disposes it.
			var conn = this.CreateConnection();
			try
			{
				command.Connection = conn;
				SqlLogging.LogSql(command);

				var stopwatch = Stopwatch.StartNew();
				// The measured time ends when the reader becomes available, so reading the rows
				// afterwards is not included.
				var ret = await command.ExecuteReaderAsync(CommandBehavior.CloseConnection).ConfigureAwait(false);

				LogLongRunningQuery(stopwatch, command);

				return ret;
			}
			catch
			{
				conn.Dispose();
				throw;
			}
		}

        public object ExecuteScalar(SqlCommand command)
		{
			using (SqlConnection conn = this.CreateConnection())
			{
				return SqlHelper.ExecuteScalar(command, conn);
			}
		}

		public async Task<object> ExecuteScalarAsync(SqlCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			using (SqlConnection conn = this.CreateConnection())
			using (command)
			{
				command.Connection = conn;
				SqlLogging.LogSql(command);

				var stopwatch = Stopwatch.StartNew();
				var ret = await command.ExecuteScalarAsync().ConfigureAwait(false);

				LogLongRunningQuery(stopwatch, command);

				return ret;
			}
		}

		public SqlCommand GetTextCommand(string sqlText) => SqlHelper.GetTextCommand(sqlText);

		public SqlCommand GetStoredProcCommand(string storedProcedureName) => SqlHelper.GetStoredProcCommand(storedProcedureName);

        /// <summary>
        /// Always stops the stopwatch, but builds the query text only when warnings are enabled and
        /// the elapsed time exceeds the threshold. For example, 95.7 seconds is reported as 95
        /// because the cast truncates.
        /// </summary>
        private static void LogLongRunningQuery(Stopwatch stopwatch, SqlCommand command)
        {
			stopwatch.Stop();

			bool isWarnLevelEnabled = Log.IsWarnEnabled;
			var executionTime = stopwatch.Elapsed;
			if (isWarnLevelEnabled && executionTime > SqlHelper.LongRunningQueryTime)
			{
				string query = SqlLogging.GetQueryLogString(command);
				Log.Warn($"Long Running Query: {query} Execution time {(int)executionTime.TotalSeconds} seconds");
			}
		}
    }
}
