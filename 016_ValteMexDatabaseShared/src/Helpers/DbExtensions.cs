/*
 * Extension methods that give IDbCommand and IDataReader async-shaped calls. When the object is a
 * SqlCommand or SqlDataReader, the call goes to its real async method with the cancellation token;
 * otherwise the synchronous method runs at once and its result is wrapped in a completed task, and
 * the token is not used.
 */
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Database.Shared.Helpers
{
	public static class DbExtensions
	{
		public static Task<object> ExecuteScalarAsync(this IDbCommand command, CancellationToken cancellation = default(CancellationToken))
		{
			var sqlCommand = command as SqlCommand;

			// In the fallback, the synchronous call runs before Task.FromResult, so its exceptions
			// are thrown directly from this method instead of through the returned task.
			return sqlCommand != null
				? sqlCommand.ExecuteScalarAsync(cancellation)
				: Task.FromResult(command.ExecuteScalar());
		}
		
		/// <summary>
		/// Unlike its siblings, this method is async and awaits because SqlCommand returns
		/// Task&lt;SqlDataReader&gt;, which must be awaited to produce Task&lt;IDataReader&gt;; its
		/// exceptions therefore arrive through the task.
		/// </summary>
		public static async Task<IDataReader> ExecuteReaderAsync(this IDbCommand command, CancellationToken cancellation = default(CancellationToken))
		{
			var sqlCommand = command as SqlCommand;

			return sqlCommand != null
				? await sqlCommand.ExecuteReaderAsync(cancellation).ConfigureAwait(continueOnCapturedContext: false)
				: command.ExecuteReader();
		}
		
		public static Task<int> ExecuteNonQueryAsync(this IDbCommand command, CancellationToken cancellation = default(CancellationToken))
		{
			var sqlCommand = command as SqlCommand;

			return sqlCommand != null
				? sqlCommand.ExecuteNonQueryAsync(cancellation)
				: Task.FromResult(command.ExecuteNonQuery());
		}
		
		public static Task<bool> ReadAsync(this IDataReader reader, CancellationToken cancellation = default(CancellationToken))
		{
			var sqlDataReader = reader as SqlDataReader;

			return sqlDataReader != null
				? sqlDataReader.ReadAsync(cancellation)
				: Task.FromResult(reader.Read());
		}
	}
}
