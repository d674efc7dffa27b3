/*
 * Runs a command as a non-query returning an int, a scalar returning an object, or a reader, each
 * both synchronously and asynchronously with cancellation.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace ValteMex.Database.Client
{
	public interface IExecutableCommand
	{
		int ExecuteNonQuery();
		object ExecuteScalar();
		Task<int> ExecuteNonQueryAsync(CancellationToken cancelToken = default(CancellationToken));
		Task<object> ExecuteScalarAsync(CancellationToken cancelToken = default(CancellationToken));
		IDataReaderAsync ExecuteReader();
		Task<IDataReaderAsync> ExecuteReaderAsync(CancellationToken cancelToken = default(CancellationToken));

		/// <summary>
		/// Hidden from default IntelliSense listings, and unlike the other three, has no async
		/// counterpart.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		IDataReaderAsync ExecuteSchemaReader();
	}
}
